using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// A document whose cards are described by a definition schema (ages, categories, spheres and
    /// the therapy tree) that it holds beside its data.
    /// </summary>
    public abstract class DocumentWithSchemaViewModel : BadanieViewModel, IStudyViewModel
    {
        protected DocumentWithSchemaViewModel(IBridaZaWindow mainWindow, int? idBadania, DocumentOpenMode openMode)
            : base(mainWindow, idBadania, openMode)
        {
        }

        public DocumentSchemaManager DocumentSchemaManager { get; protected set; }
    }
}
