/*
 * Backs the note's bookmark tab and keeps no note fields of its own, reading and writing authors,
 * recipients and document data through the controller. RefreshData queues RefreshDataTask on the
 * dispatcher. That task loads the note through the controller, rebuilds the author list, builds
 * and loads the document header, re-announces DocumentFullId and, for a new note, fills an empty
 * place from the header's organizational unit. RefreshContent builds the page separately, from the
 * sections of a fresh DocumentNoteView, with this object as data context.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Extensions;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Documents.Enums;
using BridaZa.Documents.General;
using BridaZa.Documents.Notes.Controller;
using BridaZa.Documents.Notes.Enums;
using BridaZa.Documents.Notes.View;
using BridaZa.Documents.Notes.ViewModel.Components;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BridaZa.Documents.General.Interface;

namespace BridaZa.Documents.Notes.ViewModel
{
    /// <summary>
    /// Źródło danych zakładki notatki.
    /// </summary>
    public class DocumentNoteViewModel : BindableBase, IBookmark, IControlCommand, IControl, INotifyPropertyChanged, IContent, IDocumentMetadata, ICardOrganizationalHeader, ICard
    {
        /// <summary>
        /// Last queued refresh; while it is still pending, further RefreshData calls are dropped
        /// instead of queuing another.
        /// </summary>
        private DispatcherOperation _refreshDataOperation;
        private StyleResourcesType _currentStyleType;

        private readonly DockWindowDocumentNoteController _controller;

        public DockWindowDocumentNoteController Controller { get => _controller; }

        public DocumentNoteViewModel(DockWindowDocumentNoteController controller)
        {
            _controller = controller;
        }




        private IContentView content;

        private ReadOnlyObservableCollection<EmployeeListItem> _employeeListAuthors;
        public ReadOnlyObservableCollection<EmployeeListItem> EmployeeListAuthors
        {
            get => _employeeListAuthors;
            // Also re-announces EmployeeListItemSelected so a bound selector matches its selection
            // against the new list; this works through EmployeeListItem.Equals, because the getter
            // returns a fresh object on each read.
            set
            {
                _employeeListAuthors = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(EmployeeListItemSelected));
            }
        }


        public EmployeeListItem EmployeeListItemSelected
        {
            get
            {
                // Built anew from the document's Author relation on every read; null when the
                // document has no author.
                BridaZa.Database.Schemas.Transfers.Documents.DocumentEmployeeData documentEmployeeRelation = Controller.GetEmployeeRelation(DocumentPersonRelationTypeEnum.Author);
                if (documentEmployeeRelation != null)
                {
                    return new EmployeeListItem()
                    {
                        IdEmployee = documentEmployeeRelation.IdEmployee,
                        Name = documentEmployeeRelation.Name
                    };
                }
                return null;
            }
            set
            {
                // A null selection is ignored, so clearing the selector never removes the author.
                if (value != null)
                {
                    Controller.SetEmployeeAuthor(value.IdEmployee, value.Name);
                }
            }
        }



        public string RecipientName
        {
            get
            {
                // The first recipient found wins, checked in the order employee, patient, employee
                // team, patient group; with none of them the name is an empty string.
                BridaZa.Database.Schemas.Transfers.Documents.DocumentEmployeeData documentEmployeeRelation =
                    Controller.GetEmployeeRelation(DocumentPersonRelationTypeEnum.Recipient);
                if (documentEmployeeRelation != null)
                {
                    return documentEmployeeRelation.Name;
                }
                BridaZa.Database.Schemas.Transfers.Documents.DocumentPatientData documentPatientRelation =
                    Controller.GetPatientRelation(DocumentPersonRelationTypeEnum.Recipient);
                if (documentPatientRelation != null)
                {
                    return documentPatientRelation.Name;
                }
                BridaZa.Database.Schemas.Transfers.Documents.DocumentEmployeeTeamData documentEmployeeTeamRelation =
                    Controller.GetEmployeeTeamRelation(DocumentPersonRelationTypeEnum.Recipient);
                if (documentEmployeeTeamRelation != null)
                {
                    return documentEmployeeTeamRelation.Name;
                }
                BridaZa.Database.Schemas.Transfers.Documents.DocumentPatientGroupData documentPatientGroupRelation =
                    Controller.GetPatientGroupRelation(DocumentPersonRelationTypeEnum.Recipient);
                if (documentPatientGroupRelation != null)
                {
                    return documentPatientGroupRelation.Name;
                }
                return "";
            }
        }





        /// <summary>
        /// Tytuł zakładki
        /// </summary>
        public string Title => LanguageDict.GetText("txt.BridaZa.Document.Note.Title");

        public string Description { get; set; }

        /// <summary>
        /// Always active.
        /// </summary>
        public bool BookmarkIsActive => true;

        public IContentView Content { get => content; protected set => SetProperty(ref content, value); }

        public StyleResourcesType CurrentStyleType { get => _currentStyleType; set => SetProperty(ref _currentStyleType, value); }

        public void Initialize()
        {
        }

        public void RefreshContent()
        {
            // Each call builds a new document and view, so the content is replaced rather than
            // updated.
            KDokumentWithAutoDataContext document = new KDokumentWithAutoDataContext(this);
            DocumentNoteView documentNoteView = new DocumentNoteView();

            document.AddSekcje(documentNoteView.GetKSekcje());
            Content = document;
        }

        public string DocumentFullId
        {
            get
            {
                // Shows "---" until the document exists and has a non-empty id.
                if (Controller.DocumentData == null || string.IsNullOrEmpty(Controller.DocumentData.DocumentId))
                {
                    return "---";
                }
                return Controller.DocumentData.DocumentId ?? "";
            }
        }

        public Orientation Orientation => Orientation.Vertical;
        public Thickness Margin => KPageProperties.DefaultPageMargin;
        public void RefreshData()
        {
            if (_refreshDataOperation?.Status != DispatcherOperationStatus.Pending)
            {
                // Queued on the application dispatcher as a Func<Task>, so the refresh starts on
                // the UI thread.
                _refreshDataOperation = Application.Current.Dispatcher.BeginInvoke(new Func<Task>(RefreshDataTask));
            }
        }

        public async Task RefreshDataTask()
        {
            // ConfigureAwait(true) keeps the continuations on the captured context, where the
            // bound properties below are set.
            await Controller.LoadData().ConfigureAwait(true);
            // Runs after LoadData, so AuthorDocumentFromDB and the author relation already come
            // from the loaded note.
            RefreshEmployeeListAuthors();

            // Both branches pass Unread and Normal; only the functionality differs, INTRODUCING
            // for a new note and MODIFY for an existing one.
            if (Controller.IsCreationMode)
            {
                DocumentHeaderViewModel = new DocumentHeaderViewModel(_controller.RequestServiceFactory, _controller.LanguageDict, "txt.BridaZa.Document.Note.Header", Controller.DocumentData,
                DocumentNoteStatus.Unread, DocumentNotePriority.Normal,
                BridaZa.Stuff.Providers.Users.Functionalities.INTRODUCING);
            }
            else
            {
                DocumentHeaderViewModel = new DocumentHeaderViewModel(_controller.RequestServiceFactory, _controller.LanguageDict, "txt.BridaZa.Document.Note.Header", Controller.DocumentData,
                DocumentNoteStatus.Unread, DocumentNotePriority.Normal,
                BridaZa.Stuff.Providers.Users.Functionalities.MODIFY);
            }
            await DocumentHeaderViewModel.LoadData().ConfigureAwait(true);
            // DocumentFullId has no setter, so its change is announced by hand once the data has
            // loaded.
            RaisePropertyChanged(nameof(DocumentFullId));

            // Only a new note with no place yet takes the place of the header's unit, so a place
            // already typed in is kept.
            if (Controller.IsCreationMode && string.IsNullOrEmpty(Controller.DocumentNoteData.Place))
            {
                Controller.DocumentNoteData.Place = DocumentHeaderViewModel.OrganizationalUnit.Place;
            }
        }

        private DocumentHeaderViewModel _documentHeaderViewModel;
        /// <summary>
        /// Nagłówek z ogólnymi danymi dokumentu.
        /// </summary>
        public DocumentHeaderViewModel DocumentHeaderViewModel
        {
            get => _documentHeaderViewModel;
            private set => SetProperty(ref _documentHeaderViewModel, value);
        }

        /// <summary>
        /// Kod typu karty
        /// </summary>
        public string KartaCode => "NT";

        /// <summary>
        /// Główny nagłówek tabelki opisowej.
        /// </summary>
        public string HeaderName => LanguageDict.GetText("txt.BridaZa.Document.Note.Title");

        /// <summary>
        /// Logo do pokazywania w prawym, górnym rogu tabelki opisowej.
        /// </summary>
        public string HeaderLogoResourceName => "bridaza";


        private void RefreshEmployeeListAuthors()
        {
            // Waits synchronously for the employee request; a failed response leaves the list
            // empty.
            var result = Controller.RequestServiceFactory.Prepare()
                .GetRepository<EmployeeRepository>()
                .GetEmployees(false).Result;
            ObservableCollection<EmployeeListItem> items = new ObservableCollection<EmployeeListItem>();
            if (result.IsSuccessStatusCode)
            {
                IEnumerable<EmployeeData> selectedGroupItems = result.GetAnswerObject<IEnumerable<EmployeeData>>();
                List<EmployeeData> list = selectedGroupItems.ToList();
                foreach (var item in list)
                {
                    items.Add(
                        new EmployeeListItem()
                        {
                            IdEmployee = item.Id,
                            Name = item.GetFullName(false)
                        }
                    );
                }
                // An author stored on the document but missing from the returned employees is
                // appended, e.g. stored author 7 named "A" absent from the list gives one extra
                // item, so the selector can still show that author.
                if (this.Controller.AuthorDocumentFromDB != null && items.FirstOrDefault(x =>
                        x.IdEmployee == this.Controller.AuthorDocumentFromDB.IdEmployee
                        && x.Name == this.Controller.AuthorDocumentFromDB.Name) == null)
                {
                    items.Add(
                    new EmployeeListItem()
                    {
                        IdEmployee = this.Controller.AuthorDocumentFromDB.IdEmployee,
                        Name = this.Controller.AuthorDocumentFromDB.Name
                    });
                }
                // The current author is appended as well when absent; if it equals the stored
                // author added above, the lookup finds that item and no duplicate is added.
                if (this.EmployeeListItemSelected != null && items.FirstOrDefault(x =>
                        x.IdEmployee == this.EmployeeListItemSelected.IdEmployee &&
                        x.Name == this.EmployeeListItemSelected.Name) == null)
                {
                    items.Add(
                    new EmployeeListItem()
                    {
                        IdEmployee = EmployeeListItemSelected.IdEmployee,
                        Name = this.EmployeeListItemSelected.Name
                    });
                }
            }
            // Setting the property also re-announces the selected author.
            this.EmployeeListAuthors = new ReadOnlyObservableCollection<EmployeeListItem>(items);

        }
    }
}
