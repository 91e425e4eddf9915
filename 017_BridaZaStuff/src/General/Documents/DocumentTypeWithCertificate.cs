using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Stuff.General.Documents
{
    /// <summary>
    /// Document types signed with the examiner's certificate number: the study cards, whose
    /// certyfikat_badajacego the user's certificate for that type fills.
    /// </summary>
    public static class DocumentTypeWithCertificate
    {
        public static IReadOnlyList<DocumentType> ListOfDocumentTypesForCertificate { get; } =
            DocumentType.List.Where(x => x.Group == DocumentTypeGroup.Badanie).ToList();
    }
}
