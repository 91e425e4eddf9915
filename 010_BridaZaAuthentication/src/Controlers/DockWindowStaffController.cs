/*
 * Lists staff members in a dock window and opens one profile window for each staff member on
 * request. The constructor registers the staff list view model for the current thread's principal
 * and shows it. Later requests go through Response, which checks the user-list permission before
 * it acts on the profile-open request. Opening a profile first looks for an existing dock window
 * named by DockWindowStaffProfileController.GetStaffDataName. It activates that window if found,
 * or else builds a new profile controller from the shared window, connection and session services.
 */
using System.Linq;
using System.Threading;
using System.Windows.Input;

using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Database;
using DalbeBex.Resources.Lang.TextDict;

using BridaZa.Authentication.Controllers;
using BridaZa.Authentication.Features.Staffs.ViewModels;
using BridaZa.Authentication.Principal;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication.Controlers {
    public class DockWindowStaffController : DockWindowController {
        /// <summary>
        /// Key under which the staff list view model is registered in StoreViewModels.
        /// </summary>
        private const string listStaff = "listStaff";
        /// <summary>
        /// Request type that Response treats as opening a staff profile, with the staff id as the
        /// first value.
        /// </summary>
        internal const string OPEN_STUFF_PROFILE = "openStuffProfile";

        /// <summary>
        /// Dostawca połączeń
        /// </summary>
        public IConnectionProvider ConnectionProvider { get; }

        /// <summary>
        /// Dostawca danych sesji
        /// </summary>
        public ISessionService SessionService { get; }
        public IUserSetting UserSetting { get; }
        public IBridaZaWindow BridaZaWindow { get; }
        public ICommand CancelCommand { get; }

        public DockWindowStaffController(IBridaZaWindow bridaZaWindow, IConnectionProvider provider, ISessionService session, IUserSetting userSetting) : base() {
            this.Title = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFFS, nameof(Title));
            this.ConnectionProvider = provider;
            this.UserSetting = userSetting;
            this.BridaZaWindow = bridaZaWindow;
            this.SessionService = session;

            // The principal is read from the current thread, so it must be set before this
            // controller is built.
            UserPrincipal userPrincipal = Thread.CurrentPrincipal as UserPrincipal;
            this.StoreViewModels.Register(listStaff, new StaffListModelView(this, userPrincipal));

            // Picks the first registered view model that is an IControl. This is the staff list,
            // since it is the only one registered here; with none, CurrentViewModel becomes null.
            this.CurrentViewModel = this.StoreViewModels.ModelViews.FirstOrDefault(x => x.Value is IControl).Value as IControl;
        }

        public override void Response(string type, params object[] value) {
            // Every request type is gated by the same permission. On denial the message box keeps
            // its default buttons (OkButton false), and the request is dropped.
            if (!this.CheckAllowedTo(Functionalities.UserListUsersView, "PreviewDenied", false)) {
                return;
            }

            // Types other than OPEN_STUFF_PROFILE fall through and are ignored.
            switch (type) {
                case OPEN_STUFF_PROFILE: {
                        // The first value must be a boxed int; the id is unboxed directly.
                        this.StaffProfileControlerCreate((int)value[0]);
                    }
                    break;
            }
        }


        /// <summary>
        /// Sprawdza uprawnienia. W przypadkach niepowodzenia w sekcji InnerWindow ustawiany jest MessageBoxModelView, informujący użytkownika o niemożności wykonania funkcji. 
        /// </summary>
        /// <param name="funct">Wymagana funkcjonalność</param>
        /// <param name="type">Wywołanie zasobu, typu: MessageBoxModelView</param>
        /// <param name="OkButton">Czy wyświetlić tylko na przycisk OK, nie dając opcji Anulowania (prosty monit?)</param>
        /// <returns>Czy użytkownik ma uprawnienia</returns>
        private bool CheckAllowedTo(Functionalities funct, string type, bool OkButton = true) {
            // Fails only when the principal lacks the functionality. The message text key is the
            // staff-profile prefix plus type, for example the prefix plus "PreviewDenied", and the
            // caption key is the general prefix plus "Title".
            if (!(Thread.CurrentPrincipal as UserPrincipal).AllowedTo(funct)) {
                if (OkButton) {
                    this.InnerWindow = new MessageBoxModelView(
                        DalbeBex.Resources.Lang.TextDict.GetText(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL + type),
                        DalbeBex.Resources.Lang.TextDict.GetText(ResourcesPrefix.LANGUAGE_PREFIX + nameof(this.Title)),
                        System.Windows.MessageBoxButton.OK
                        );
                }
                else {
                    this.InnerWindow = new MessageBoxModelView(
                        DalbeBex.Resources.Lang.TextDict.GetText(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL + type),
                        DalbeBex.Resources.Lang.TextDict.GetText(ResourcesPrefix.LANGUAGE_PREFIX + nameof(this.Title))
                        );
                }
                // The refusal is reported through InnerWindow, so callers only need to stop on
                // false.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Zezwolenie na otworzenie karty użytkownika
        /// </summary>
        /// <param name="id">
        /// id użytkownika, którego należy otworzyć w karcie edycji.
        /// </param>
        private void StaffProfileControlerCreate(int id) {
            int idStaffUser = id;
            // A negative id opens nothing.
            if (idStaffUser >= 0) {
                // For id 5 this gives "sfaffProfile_id_5", the same name the profile controller
                // gives its own dock window, which keeps one window per staff member.
                string nameDockWindow = DockWindowStaffProfileController.GetStaffDataName(idStaffUser);

                // An already open profile is brought to front instead of duplicated.
                if (this.BridaZaWindow.DockWindowManager.DockWindowList.FirstOrDefault(x => x.Name == nameDockWindow) is DockWindow dockWindow) {
                    this.BridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(dockWindow);
                    return;
                }

                DockWindow dockWindowNowe = new DockWindow() {
                    IconName = "IconStaff",
                    Content = new DockWindowStaffProfileController(this.BridaZaWindow, this.ConnectionProvider, this.SessionService, Thread.CurrentPrincipal as UserPrincipal, id)
                };
                // The window is added before it is shown, because ShowAndActivateDockWindow
                // receives the same instance that was just registered.
                this.BridaZaWindow.DockWindowManager.AddDockWindow(dockWindowNowe);
                this.BridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(dockWindowNowe);
            }
        }
    }
}
