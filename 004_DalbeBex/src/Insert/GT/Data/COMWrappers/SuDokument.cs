namespace DalbeBex.Insert.GT.Data.COMWrappers
{
    using Insert.GT.Configuration;

#region public class SuDokument : ISuDokument
    /// <summary>
    /// Representuje Dokument Magazynowy
    /// </summary>
    public partial class SuDokument : ISuDokument
    {
#endregion
    }
}
