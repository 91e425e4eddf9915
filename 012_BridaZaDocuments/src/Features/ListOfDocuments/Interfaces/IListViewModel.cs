using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;

namespace BridaZa.Documents.Features.ListOfDocuments.Interfaces
{
    /// <summary>
    /// List a row hands its actions back to; each acts on the list's current row. A member just
    /// joined to the list's element is handed to it to show.
    /// </summary>
    public interface IListViewModel
    {
        void OpenDocumentInPreviewMode();
        void OpenDocumentInEditMode();
        void DeleteDocument();
        void ShowDocumentActivity();
        /// <summary>Makes the row the list's current one.</summary>
        void SelectDocument(BridaZa.Stuff.Features.Lists.Interfaces.IListElement element);
        void AddElementToList(IObjectFinderElement element);
    }
}
