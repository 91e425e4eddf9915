using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// The parameters of a KOGS study of version 11 and over, stored as JSON in the study row; the
    /// path is always the individual one, so it keeps no choice.
    /// </summary>
    public class DocumentParameterKOGS : IDocumentParameter
    {
    }
}
