/*
 * Builds the window of one patient group with three bookmarks: the group's document list, a form
 * that adds a document to the group, and the group profile. Each is registered in StoreViewModels
 * under its own key. The constructor takes its services from the main window and maps the form and
 * the profile to their views. It then picks the first bookmark by id and only afterwards asks the
 * profile to load. Unlike the patient window, it takes no record lock and never sets IsReadOnly.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Features.Teams.Interfaces;
using BridaZa.Documents.Enums;
using BridaZa.Patients.Features.Groups.ViewModels;
using BridaZa.Patients.Resource.Language;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;

namespace BridaZa.Patients.Controllers
{
    /// <summary>
    /// Controller of one patient group's window: the group's documents, adding a document to the
    /// group and the group profile (branch, date range, members and access).
    /// </summary>
    public class DWPatientGroupController : DockWindowBookmarksController, IDockWindowControllerTeamsAndGroup, IDockWindowControllerWithListOfDocument
    {
        /// <summary>
        /// Keys under which the three bookmark view models are stored; Resolve must use the same
        /// key that Register used.
        /// </summary>
        private const string GROUP_LIST = "GroupList";
        private const string GROUP_NEW_DOCUMENT = "GroupNewDocument";
        private const string GROUP_PROFILE = "GroupProfile";

        private int idData;

        public int IdData { get => idData; set => SetProperty(ref idData, value); }
        public OpenModeEnum OpenMode { get; }
        public IBridaZaWindow BridaZaWindow { get; }
        public IRequestServiceFactory RequestServiceFactory { get; }
        public ISessionService SessionService { get; }
        public IDatabaseProvider DatabaseProvider => BridaZaWindow.DatabaseProvider;

        public DWPatientGroupController(IBridaZaWindow bridaZaWindow, OpenModeEnum openMode, int id)
        {
            BridaZaWindow = bridaZaWindow;
            RequestServiceFactory = bridaZaWindow.RequestServiceFactory;
            SessionService = bridaZaWindow.Session;
            OpenMode = openMode;
            IdData = id;
            // Title comes from the group section of the language dictionary; nothing in this class
            // replaces it with the group's name.
            Title = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_GROUP, "Title");

            // The save button goes in the top menu bar.
            ComponentsManager.AddComponent(new MenuBarModelView(System.Windows.Controls.Dock.Top));
            Modules.Add(new SaveModule(this));
            Modules.Add(new MagnificationModule(this));

            var profile = new GroupProfileVM(this);
            StoreViewModels.Register(GROUP_PROFILE, profile);

            // The group's list of documents, the first bookmark of a stored group, and adding a
            // document to the group.
            var list = new ListForPatientGroup(bridaZaWindow, this, DatabaseProvider, SessionService,
                (BridaZa.Stuff.Providers.Users.IBridaZaPrincipal)System.Threading.Thread.CurrentPrincipal, true, ListForPatientGroup.PatientGroupColumns);
            StoreViewModels.Register(GROUP_LIST, list);
            list.Initialize();
            var bookmark = ComponentsManager.GetComponent<BookmarkComponent>();
            // The add-document form gets the same id the window was opened with.
            StoreViewModels.Register(GROUP_NEW_DOCUMENT, new AddDocumentToGroupViewModel(bridaZaWindow, this, id));
            bookmark.AddBookmark(list);
            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(GROUP_NEW_DOCUMENT));
            bookmark.AddBookmark(profile);
            // These pairs tell the window which view draws each view model type when its bookmark
            // is shown; the form reuses the general document view.
            DataTemplateSelector.AddDataTemplate(typeof(AddDocumentToGroupViewModel), typeof(BridaZa.Documents.Features.Documents.Views.PrimaryDocumentView));
            DataTemplateSelector.AddDataTemplate(typeof(GroupProfileVM), typeof(BridaZa.Patients.Features.Groups.Views.GroupProfileView));

            // Only a positive id starts on the document list: id 5 opens the list, while id 0 or
            // -1 opens the profile.
            bookmark.CurrentBookmarkSelected = id > 0 ? list : profile;
            profile.LoadData();
        }

        /// <summary>
        /// Explicit member for the list interface: it hands back the base window title, so the list
        /// sees the same text as the window.
        /// </summary>
        string IDockWindowControllerWithListOfDocument.Title => base.Title;
    }
}
