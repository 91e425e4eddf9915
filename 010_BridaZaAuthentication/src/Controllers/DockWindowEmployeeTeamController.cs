/*
 * Builds the window of one employee team. The constructor stores the host window's services, puts
 * a menu bar at the top with save and magnification modules, then registers three view models
 * under fixed keys: the team profile, the team's document list and adding a document to the team.
 * All three become bookmarks in that order, and views are mapped to the two non-list view models.
 * The profile is selected and its data loaded last, after every bookmark exists. IdData raises
 * change notification through SetProperty.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Features.Teams.Interfaces;
using BridaZa.Authentication.Features.Teams.ViewModels;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Documents.Enums;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication.Controllers
{
    /// <summary>
    /// Controller of one employee team's window: the team's documents, adding a document to the
    /// team and the team profile (name, period, members and access).
    /// </summary>
    public class DockWindowEmployeeTeamController : DockWindowBookmarksController, IDockWindowControllerTeamsAndGroup, IDockWindowControllerWithListOfDocument
    {
        /// <summary>
        /// Keys under which the view models are stored in StoreViewModels. TEAM_NEW_DOCUMENT is
        /// also used to read its view model back as a bookmark, so the Register and Resolve keys
        /// must stay the same.
        /// </summary>
        private const string TEAM_LIST = "TeamList";
        private const string TEAM_NEW_DOCUMENT = "TeamNewDocument";
        private const string TEAM_PROFILE = "TeamProfile";

        private int idData;

        public int IdData { get => idData; set => SetProperty(ref idData, value); }
        public OpenModeEnum OpenMode { get; }
        public IBridaZaWindow BridaZaWindow { get; }
        public IRequestServiceFactory RequestServiceFactory { get; }
        public ISessionService SessionService { get; }
        /// <summary>
        /// Read from the host window on each access rather than stored, so it follows whatever
        /// provider the window holds at that moment.
        /// </summary>
        public IDatabaseProvider DatabaseProvider => BridaZaWindow.DatabaseProvider;

        public DockWindowEmployeeTeamController(IBridaZaWindow bridaZaWindow, OpenModeEnum openMode, int id)
        {
            BridaZaWindow = bridaZaWindow;
            RequestServiceFactory = bridaZaWindow.RequestServiceFactory;
            SessionService = bridaZaWindow.Session;
            OpenMode = openMode;
            IdData = id;
            Title = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_TEAMS, "Title");

            // The save button goes in the top menu bar.
            ComponentsManager.AddComponent(new MenuBarModelView(System.Windows.Controls.Dock.Top));
            Modules.Add(new SaveModule(this));
            Modules.Add(new MagnificationModule(this));

            var profile = new TeamProfileVM(this);
            StoreViewModels.Register(TEAM_PROFILE, profile);

            // The team's list of documents, and adding a document to the team.
            var list = new ListForEmpoyeeTeam(bridaZaWindow, this, DatabaseProvider, SessionService,
                (BridaZa.Stuff.Providers.Users.IBridaZaPrincipal)System.Threading.Thread.CurrentPrincipal, true, ListForEmpoyeeTeam.EmployeeTeamColumns);
            // The list is registered first and then initialized, and only after that is it added
            // as a bookmark.
            StoreViewModels.Register(TEAM_LIST, list);
            list.Initialize();
            var bookmark = ComponentsManager.GetComponent<BookmarkComponent>();
            // The add-document view model receives the id passed to the constructor, not IdData,
            // so a later change to IdData does not reach it.
            StoreViewModels.Register(TEAM_NEW_DOCUMENT, new BridaZa.Patients.Features.Profiles.ViewModels.AddDocumentToTeamViewModel(bridaZaWindow, this, id));
            bookmark.AddBookmark(list);
            // Resolved back from the store through the key it was just registered under and used
            // as an IBookmark, so the registered type must be usable as one.
            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(TEAM_NEW_DOCUMENT));
            bookmark.AddBookmark(profile);
            DataTemplateSelector.AddDataTemplate(typeof(BridaZa.Patients.Features.Profiles.ViewModels.AddDocumentToTeamViewModel), typeof(BridaZa.Documents.Features.Documents.Views.PrimaryDocumentView));
            DataTemplateSelector.AddDataTemplate(typeof(TeamProfileVM), typeof(BridaZa.Authentication.Features.Teams.Views.EmployeeTeamProfileView));

            // The profile is added last but shown first, and its data are loaded only after it has
            // been selected.
            bookmark.CurrentBookmarkSelected = profile;
            profile.LoadData();
        }

        /// <summary>
        /// The interface's Title returns the window title that the constructor set from the
        /// language dictionary.
        /// </summary>
        string IDockWindowControllerWithListOfDocument.Title => base.Title;
    }
}
