using BridaZa.Stuff.General.Documents;

namespace BridaZa.MainContentGov.Badania.Konwertery
{
    /// <summary>
    /// Names of the document type stored in typ_badania.
    /// </summary>
    public partial class TypBadaniaConverter
    {
        /// <summary>
        /// The short code of the type with the given code (as put in file names); a code no type
        /// has is given back as it is.
        /// </summary>
        public string ConvertShort(string code)
        {
            DocumentType documentType = DocumentType.GetDocumentType(code);
            return documentType == null ? code : documentType.ShortCode;
        }
    }
}
