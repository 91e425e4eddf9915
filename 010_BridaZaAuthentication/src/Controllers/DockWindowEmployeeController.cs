/*
 * Shows an employee list in a dock window and turns the list's requests into open-document events.
 * The constructor registers an EmployeeListModelView under a fixed key, passing it the current
 * thread principal, and initializes it. It then makes a registered model view that implements
 * IControl the window's current view. Response maps each of the two request types to a document
 * name and publishes it through the window's OpenElementEvent. It passes the id and 2 when an int
 * id comes with the request, and 0 with no id otherwise.
 */
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Features.Lists;
using BridaZa.Authentication.Principal;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.General;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.EventAggregatorTypes;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace BridaZa.Authentication.Controllers
{
    public class DockWindowEmployeeController : DalbeBex.Content.DockWindows.DockWindowController, IDockWindowControllerWithListOfDocument, IDockWindowProviderController
    {
        /// <summary>
        /// Key under which the employee list is registered and later resolved in the constructor;
        /// both uses must agree.
        /// </summary>
        private const string listEmployee = "listEmployee";

        /// <summary>
        /// Request types that other code passes to Response; Response compares against them
        /// exactly.
        /// </summary>
        internal const string OPEN_STUFF_PROFILE = "openStuffProfile";
        internal const string CREATE_TEAM_PROFILE = "createTeamProfile";

        public IRequestServiceFactory RequestServiceFactory { get; }

        public IDatabaseProvider DatabaseProvider { get { return BridaZaWindow.DatabaseProvider; } }
        public ISessionService SessionService { get; }
        public IUserSetting UserSetting { get; }
        public ICommand CancelCommand { get; }
        public IBridaZaWindow BridaZaWindow { get; }
        public int IdData { get; set; }

        public DockWindowEmployeeController(IBridaZaWindow bridaZaWindow, ISessionService session, IUserSetting userSetting) : base()
        {
            this.Title = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFFS, "Title");
            this.UserSetting = userSetting;
            this.BridaZaWindow = bridaZaWindow;
            this.SessionService = session;

            // The `as` cast gives null instead of throwing when the principal is not a
            // UserPrincipal, so the list can receive a null principal.
            var up = Thread.CurrentPrincipal as UserPrincipal;
            this.StoreViewModels.Register(listEmployee, new EmployeeListModelView(this, up));
            // The list builds its filter and buttons and registers its view.
            this.StoreViewModels.Resolve<EmployeeListModelView>(listEmployee).Initialize();
            // Takes the first registered model view whose value implements IControl as the shown
            // view, so registration order decides which view appears.
            this.ComponentsManager.GetComponent<CurrentViewModelComponent>().CurrentViewModel = this.StoreViewModels.ModelViews.FirstOrDefault(x => x.Value is IControl).Value as IControl;
        }

        public override void Response(string type, params object[] value)
        {
            if (type == OPEN_STUFF_PROFILE)
            {
                // A null or empty value array, or a first value that is not an int, falls through
                // to the branch without an id.
                if (value?.Length > 0 && value[0] is int id)
                {
                    BridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Publish(new OpenElement("BridaZa.Documents.Show.Employee", id, this, 2));
                }
                else
                {
                    BridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Publish(new OpenElement("BridaZa.Documents.Show.Employee", this, 0));
                }
            }

            if (type == CREATE_TEAM_PROFILE)
            {
                if (value?.Length > 0 && value[0] is int id)
                {
                    BridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Publish(new OpenElement("BridaZa.Documents.Show.EmployeeTeam", id, this, 2));
                }
                else
                {
                    BridaZaWindow.EventAggregator.GetEvent<OpenElementEvent>().Publish(new OpenElement("BridaZa.Documents.Show.EmployeeTeam", this, 0));
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation so the document-list interface reads the same Title
        /// the base controller holds.
        /// </summary>
        string IDockWindowControllerWithListOfDocument.Title => base.Title;
    }
}
