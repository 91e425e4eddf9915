namespace BridaZa.Documents.Features.ListOfDocuments.Interfaces
{
    /// <summary>
    /// List a row hands its actions back to; each acts on the list's current row.
    /// </summary>
    public interface IListViewModel
    {
        void OpenDocumentInPreviewMode();
        void OpenDocumentInEditMode();
        void DeleteDocument();
        void ShowDocumentActivity();
        /// <summary>Makes the row the list's current one.</summary>
        void SelectDocument(BridaZa.Stuff.Features.Lists.Interfaces.IListElement element);
    }
}
