using BridaZa.Documents.General.Interface;
using BridaZa.MainContentGov.Ustawienia.Settings.Definition;

namespace BridaZa.DataGov.KOLD
{
    /// <summary>
    /// The parameter a KOLD document keeps in its row: the phone notation (IPA or AS) its cards and
    /// definitions use.
    /// </summary>
    public class DocumentParameterKOLD : IDocumentParameter
    {
        public EnumPhoneSystem PhoneSystem { get; set; }
    }
}
