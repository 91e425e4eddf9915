/*
 * Drives a note document's dock window: it sets up save and print modules, takes creation mode
 * from a negative document id, and adds one DocumentNoteViewModel bookmark that reads and edits
 * through it. New notes get default values and the current user as author in CreateData. Existing
 * notes are read in LoadData, which is skipped while unsaved changes exist. Change tracking runs
 * from the current DocumentNoteData's PropertyChanged into HasDataChanges and the
 * DataChangesChanged event. SaveData validates the note, writes it through the repository, logs an
 * add or modify activity and locks the document; closing the window releases that lock for stored
 * ids.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Extensions;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Documents.Controller;
using BridaZa.Documents.Enums;
using BridaZa.Documents.General;
using BridaZa.Documents.Notes.ViewModel;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace BridaZa.Documents.Notes.Controller
{
    /// <summary>
    /// Kontroler danych okna notatki.
    /// </summary>
    public class DockWindowDocumentNoteController : DockWindowDocumentController, IControlDataLoadSave
    {
        /// <summary>
        /// Set only in the constructor, from a negative id, and never cleared afterwards, even
        /// after a save.
        /// </summary>
        private bool _isCreationMode;

        private DocumentNoteData _documentNoteData;

        /// <summary>
        /// Czy wartości w trybie tylko do odczytu
        /// </summary>
        public bool IsReadOnlyContent
        {
            // Content is editable only while creating a note in a window that is not read-only; an
            // opened existing note always shows read-only content.
            get => IsReadOnly || !IsCreationMode;
        }

        /// <summary>
        /// Czy dokument jest w trybie tworzenia
        /// </summary>
        public bool IsCreationMode
        {
            get => _isCreationMode;
        }

        /// <summary>
        /// Ostatnio wczytany obiekt notatki.
        /// </summary>
        public DocumentNoteData DocumentNoteData
        {
            get => _documentNoteData;
            set
            {
                // Moves the change subscription to the new object, so edits to a replaced note no
                // longer mark this window as changed; null is allowed on either side.
                if (_documentNoteData != null)
                {
                    _documentNoteData.PropertyChanged -= DocumentNote_PropertyChanged;
                }
                if (value != null)
                {
                    value.PropertyChanged += DocumentNote_PropertyChanged;
                }
                SetProperty(ref _documentNoteData, value);
            }
        }

        public DockWindowDocumentNoteController(IBridaZaWindow bridaZaWindow, OpenModeEnum openMode, int idDocument) : base(bridaZaWindow, openMode, idDocument)
        {
            Title = LanguageDict.GetText("txt.DocumentType.FullName.NOTE");
            // Save reaches this controller's SaveData; print previews the note's document.
            Modules.Add(new SaveModule(this));
            Modules.Add(new PrinterModule(this, new DalbeBex.Common.StyleResources(KDokument.DEFINICJE_STYLE_DEFAULT_PATH), new BridaZa.Stuff.Services.Configs.PrintPreviewConfigLoadSave(bridaZaWindow.UserIdentity.Settings)));
            // A negative id means there is no stored document yet, e.g. -1 opens a blank note in
            // creation mode, while 0 and above load an existing note.
            if (IdDocument < 0)
            {
                _isCreationMode = true;
            }
        }

        public override void AddBookmarks()
        {
            // Registers a single note tab bound to this controller and makes it the selected tab.
            var bookmarkComponent = ComponentsManager.GetComponent<BookmarkComponent>();
            DocumentNoteViewModel documentNoteViewModel = new DocumentNoteViewModel(this);
            bookmarkComponent.AddBookmark(documentNoteViewModel);
            bookmarkComponent.CurrentBookmarkSelected = documentNoteViewModel;
        }


        public override void CreateData()
        {
            base.CreateData();

            // 4 and 1 equal DocumentNotePriority.Normal and DocumentNoteStatus.Unread in this
            // module's enums.
            DocumentData.Priority = 4;
            DocumentData.Status = 1;

            DocumentData.DocumentType = DocumentType.NOTE.Code;

            // The note holds the base DocumentData object itself, so both refer to the same
            // document; Date starts at the local current time.
            DocumentNoteData = new DocumentNoteData()
            {
                Document = DocumentData,
                Date = DateTime.Now
            };

            // The author defaults to the signed-in user only when the thread principal carries an
            // IUserIdentity; otherwise the note starts without an author.
            if (System.Threading.Thread.CurrentPrincipal.Identity is IUserIdentity identity)
            {
                this.SetEmployeeAuthor(identity.Id, identity.NameForSigningCards);
            }
        }

        private void DocumentNote_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change of the current note re-announces HasDataChanges and raises
            // DataChangesChanged with this controller.
            this.RaisePropertyChanged(nameof(this.HasDataChanges));
            this.DataChangesChanged?.Invoke(this);
        }





        public bool CanDataSave => !IsReadOnly;
        /// <summary>
        /// Reports false while no note is loaded.
        /// </summary>
        public bool HasDataChanges => DocumentNoteData?.IsStatusChanged ?? false;


        public event IControlDataLoadSave.DataChangesChangedHandler DataChangesChanged;
        public bool CheckDataToSave()
        {
            return true;
        }

        public async Task LoadData()
        {
            // Skipping the reload while edits are pending keeps them from being overwritten by
            // stored data; a new note with a negative id is never loaded.
            if (!HasDataChanges)
            {
                if (IdDocument >= 0)
                {
                    var result = await BridaZaWindow.RequestServiceFactory.Prepare()
                        .GetRepository<DocumentNoteRepository>()
                        .GetDocumentNoteByIdDocument(IdDocument);
                    DocumentNoteData = result;
                    // The base DocumentData is pointed at the loaded note's document, so both stay
                    // the same object.
                    base.DocumentData = DocumentNoteData.Document;

                    // Captured only on the first load, so later reloads keep the author as it was
                    // first read from the database.
                    if (this.AuthorDocumentFromDB == null)
                    {
                        this.AuthorDocumentFromDB = this.DocumentData.DocumentEmployees.FirstOrDefault(x => x.RelationType == (long)DocumentPersonRelationTypeEnum.Author);
                    }
                }
            }
        }

        public async Task SaveData()
        {
            // Validators are rebuilt before the check so HasErrors reflects current values; on
            // errors each message is listed on its own line after "- " and nothing is saved.
            DocumentNoteData.ClearValidators();
            DocumentNoteData.CreateValidators();
            if (DocumentNoteData.HasErrors)
            {
                ShowMessageBox(LanguageDict.GetText("txt.BridaZa.Document.Note.HasErrors.Title"),
                    LanguageDict.GetText("txt.BridaZa.Document.Note.HasErrors") + Environment.NewLine + "- " +
                    string.Join(Environment.NewLine + "- ", DocumentNoteData.GetAllError())
                    );
                return;

            }
            // Chosen before the save from the id the window was opened with: a negative id logs an
            // add, any other id a modify.
            EnumActivity enumActivityHistory = IdDocument < 0 ? EnumActivity.ADD_DOCUMENT_NOTE : EnumActivity.MODIFY_DOCUMENT_NOTE;
            var result = await BridaZaWindow.RequestServiceFactory.Prepare()
                       .GetRepository<DocumentNoteRepository>()
                       .UpdateDocumentNoteData(DocumentNoteData);
            // The repository result replaces the edited object, which also moves the change
            // subscription onto it.
            this.DocumentNoteData = result;
            this.DocumentData = DocumentNoteData.Document;
            BridaZaWindow.Session.Activity.LogActivity(enumActivityHistory, DocumentData.Id);
            // The saved document is locked under the "document" key; DockWindowClosed releases it
            // for stored ids.
            SessionService.CheckDocumentAndBlockIt(DocumentData.Id, "document", false);
            this.RefreshData();
            this.RefreshContent();
        }

        public void RejectChanges()
        {
            // Discards edits by swapping in an empty note object; the base DocumentData is left as
            // it was.
            DocumentNoteData = new DocumentNoteData();
        }

        /// <summary>
        /// The lock the save took on the note goes with its window.
        /// </summary>
        protected override void DockWindowClosed()
        {
            base.DockWindowClosed();
            // Only a window opened with a stored id releases the lock; one opened for a new note
            // skips this.
            if (IdDocument >= 0)
                SessionService.UnBlockStudy(IdDocument, "document");
        }











        /// <summary>
        /// Autor dokumentu z bazy danych (do sprawdzenia czy istnieje w bazie danych dalej).
        /// </summary>
        public DocumentEmployeeData AuthorDocumentFromDB { get; private set; }


        public void SetEmployeeAuthor(long id, string name)
        {
            // Every existing Author relation is removed first, so no earlier author remains next
            // to the one set by the following call.
            this.DocumentData.DocumentEmployees.RemoveAll(x => x.RelationType == (long)DocumentPersonRelationTypeEnum.Author);
            this.SetEmployeeRelation(id, DocumentPersonRelationTypeEnum.Author, name);
        }
    }
}
