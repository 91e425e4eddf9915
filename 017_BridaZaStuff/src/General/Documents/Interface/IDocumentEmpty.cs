/*
 * Returns a list of DocumentEmptyData entries for one given study type.
 */
using System.Collections.Generic;

namespace BridaZa.Stuff.General.Documents.Interface
{
    public interface IDocumentEmpty
    {
        IList<DocumentEmptyData> GetDocumentEmpties(IStudyType studyType);
    }
}
