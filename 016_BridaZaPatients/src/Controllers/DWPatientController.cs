using System.Windows;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Documents.Enums;
using BridaZa.Patients.Features.Profiles.ViewModels;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Session;

namespace BridaZa.Patients.Controllers
{
    /// <summary>
    /// Controller of one patient's window: the patient's documents, adding a document or a study
    /// and the profile. The patient record (table "pacjenci") is locked while the profile is
    /// edited and released when the user leaves it or closes the window; a preview is read-only
    /// and takes no lock.
    /// </summary>
    public class DWPatientController : DockWindowBookmarksController, IDockWindowControllerWithListOfDocument, IListDocumentPatientInfo
    {
        private const string PATIENT_LIST = "PatientList";
        private const string PATIENT_NEW_DOCUMENT = "PatientNewDocument";
        private const string PATIENT_PROFILE = "PatientProfile";

        private int idData;
        private bool isLocked;

        public int IdData { get => idData; set => SetProperty(ref idData, value); }
        public OpenModeEnum OpenMode { get; }
        public IBridaZaWindow BridaZaWindow { get; }
        public IRequestServiceFactory RequestServiceFactory { get; }
        public ISessionService SessionService { get; }
        public IDatabaseProvider DatabaseProvider => BridaZaWindow.DatabaseProvider;

        public DWPatientController(IBridaZaWindow bridaZaWindow, OpenModeEnum openMode, int id)
        {
            BridaZaWindow = bridaZaWindow;
            RequestServiceFactory = bridaZaWindow.RequestServiceFactory;
            SessionService = bridaZaWindow.Session;
            OpenMode = openMode;
            IdData = id;
            IsReadOnly = IsPreview;
            Title = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_CASE, "Title");

            // The save button goes in the top menu bar.
            ComponentsManager.AddComponent(new MenuBarModelView(System.Windows.Controls.Dock.Top));
            Modules.Add(new SaveModule(this));
            Modules.Add(new MagnificationModule(this));

            var profile = new PatientProfileVM(this);
            // The patient's documents, and adding a document or a study to the patient.
            var list = new ListForPatient(bridaZaWindow, this, DatabaseProvider, SessionService,
                (BridaZa.Stuff.Providers.Users.IBridaZaPrincipal)System.Threading.Thread.CurrentPrincipal, true, ListForPatient.PatientColumns);
            StoreViewModels.Register(PATIENT_LIST, list);
            list.Initialize();
            StoreViewModels.Register(PATIENT_NEW_DOCUMENT, new AddDocumentToPatientViewModel(bridaZaWindow, this, id));
            StoreViewModels.Register(PATIENT_PROFILE, profile);

            var bookmark = ComponentsManager.GetComponent<BookmarkComponent>();
            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(PATIENT_LIST));
            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(PATIENT_NEW_DOCUMENT));
            bookmark.AddBookmark(profile);
            DataTemplateSelector.AddDataTemplate(typeof(AddDocumentToPatientViewModel), typeof(BridaZa.Documents.Features.Documents.Views.PrimaryDocumentView));
            DataTemplateSelector.AddDataTemplate(typeof(PatientProfileVM), typeof(BridaZa.Patients.Features.Profiles.Views.PatientProfileView));

            profile.LoadData();
            // A new patient opens on the profile; a stored one on the list of its documents.
            bookmark.CurrentBookmarkSelected = id < 0 ? profile : StoreViewModels.Resolve<IBookmark>(PATIENT_LIST);
        }

        private bool IsPreview => OpenMode == OpenModeEnum.Preview || OpenMode == OpenModeEnum.ReadOnly;

        protected override void RefreshDataInDockWindow()
        {
            base.RefreshDataInDockWindow();
            var patient = StoreViewModels.Resolve<PatientProfileVM>(PATIENT_PROFILE)?.Patient;
            if (patient != null && IdData >= 0)
                Title = $"Pacjent - {patient.Firstname} {patient.Lastname}" + (isLocked ? " (Edycja)" : string.Empty);
        }

        /// <summary>
        /// Entering the profile of a stored patient in edit mode takes the lock; the profile stays
        /// read-only when another user or window holds it. Leaving the profile releases it.
        /// </summary>
        protected override void BookmarkChanging(object sender, BookmarkChangingkEventArgs e)
        {
            if (e.NewChosenBookmark is PatientProfileVM && IdData >= 0 && !IsPreview && !isLocked)
            {
                var status = SessionService.CheckDocumentAndBlockIt(IdData, PrefixResources.TABLE_NAME);
                isLocked = status.Status == SessionDataStatusEnum.Opened;
                IsReadOnly = !isLocked;
                if (!isLocked)
                    ShowMessageBox(Title, status.GetMessage(LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX, "PatientInfo", Title)), MessageBoxButton.OK);
            }
            else if (CurrentBookmarkSelected is PatientProfileVM && !(e.NewChosenBookmark is PatientProfileVM))
            {
                Unlock();
            }
            RefreshDataInDockWindow();
        }

        protected override void DockWindowClosed()
        {
            base.DockWindowClosed();
            Unlock();
        }

        private void Unlock()
        {
            if (isLocked)
            {
                SessionService.UnBlockStudy(IdData, PrefixResources.TABLE_NAME);
                isLocked = false;
            }
        }

        string IDockWindowControllerWithListOfDocument.Title => base.Title;
    }
}
