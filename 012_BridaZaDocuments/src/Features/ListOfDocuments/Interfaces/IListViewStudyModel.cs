using BridaZa.Documents.ViewModels.ListOfDocuments;

namespace BridaZa.Documents.Features.ListOfDocuments.Interfaces
{
    /// <summary>
    /// A list of documents whose rows can be protected against changes or unprotected.
    /// </summary>
    public interface IListViewStudyModel<T> : IListViewModel where T : PrimaryElementStudyModelView
    {
        void ProtectUnprotect(T elem);
    }
}
