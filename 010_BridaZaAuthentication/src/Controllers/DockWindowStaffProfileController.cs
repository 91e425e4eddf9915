/*
 * Shows one staff member's profile as a dock window with two bookmarks: a list view requested from
 * the main window and a StaffProfileModelView. The constructor registers both, loads the profile
 * for the given id and then refreshes the title and window name from the loaded data row. Response
 * forwards edit-mode requests to the main window, shows session-status messages and inner windows,
 * and logs unknown request types. The window name comes from GetStaffDataName, which the staff
 * list controller also uses to find an open profile.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Database;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Features.Staffs.ViewModels;
using BridaZa.Authentication.Principal;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Primitive;
using System;
using System.Diagnostics;
using System.Windows;

namespace BridaZa.Authentication.Controllers {
    public class DockWindowStaffProfileController : DockWindowBookmarksController, Features.Staffs.IStaffController, IListDocumentStaffInfo {
        private const string STAFF_LIST = "staffList";
        /// <summary>
        /// The key for the profile view model is also the base of the dock window name.
        /// </summary>
        private const string STAFF_PROFILE = "sfaffProfile";

        private int idStaff;

        public int IdStaff {
            get { return this.idStaff; }
            set {
                // The value is set through SetProperty under the name IdStaff rather than by
                // assigning the field directly.
                this.SetProperty(ref this.idStaff, value, nameof(IdStaff));
            }
        }
        /// <summary>
        /// For 7 this returns "sfaffProfile_id_7"; any negative id returns just "sfaffProfile", the
        /// name used while no data row is loaded.
        /// </summary>
        public static string GetStaffDataName(int idStaff) {
            if (idStaff >= 0) {
                return string.Format("{0}_id_{1}", STAFF_PROFILE, idStaff);
            }
            return STAFF_PROFILE;
        }


        private UserPrincipal UserPrincipal;

        /// <summary>
        /// Dostawca połączeń
        /// </summary>
        public IConnectionProvider ConnectionProvider { get; private set; }

        /// <summary>
        /// Dostawca danych sesji
        /// </summary>
        public ISessionService SessionService { get; private set; }

        public bool CanSave => false;

        public bool HasChanges => false;

        /// <summary>
        /// The field bridaZaWindow is assigned first because it is used to request the list view
        /// below.
        /// </summary>
        public DockWindowStaffProfileController(IBridaZaWindow bridaZaWindow, IConnectionProvider provider, ISessionService session, UserPrincipal userPrincipal, int idStaff) : base() {
            this.bridaZaWindow = bridaZaWindow;
            this.ConnectionProvider = provider;
            this.UserPrincipal = userPrincipal;
            this.SessionService = session;

            this.IdStaff = idStaff;

            // The list view is requested from the main window, with this controller, the provider
            // and the session as arguments.
            StoreViewModels.Register(STAFF_LIST, bridaZaWindow.Request<IControl>("BridaZa.Documents.ShowListStudy", this, provider, session));
            StoreViewModels.Register(STAFF_PROFILE, new StaffProfileModelView(this));

            // Bookmarks are added in this order, list first and profile second.
            AddBookmark(StoreViewModels.Resolve<IBookmark>(STAFF_LIST));
            AddBookmark(StoreViewModels.Resolve<IBookmark>(STAFF_PROFILE));

            Modules.Add(new SaveModule(this));

            CurrentViewModel = StoreViewModels.Resolve<IControl>(STAFF_LIST);

            // The profile is loaded before RefreshDataInDockWindow, which reads
            // StaffCurrentDataRow to build the title.
            StoreViewModels.Resolve<StaffProfileModelView>(STAFF_PROFILE).Load(IdStaff);

            RefreshDataInDockWindow();
        }

        /// <summary>
        /// The main window handed to the constructor, used by Response to forward edit-mode
        /// requests.
        /// </summary>
        IBridaZaWindow bridaZaWindow;
        public override void Response(string type, params object[] value) {
            if (type == null)
                return;

            switch (type) {
                case "BridaZa.Authentication.Staff.GoToEditMode": {
                        // Forwarded with the same request type and values, so the main window
                        // handles the edit switch.
                        this.bridaZaWindow.Request("BridaZa.Authentication.Staff.GoToEditMode", value);
                        break;
                    }
                case "CantChangeOpenMode": {

                        // Needs at least two values, the status object and the session name;
                        // anything shorter or of the wrong types is ignored.
                        if (value.Length <= 1)
                            break;

                        if (!(value.GetValue(0) is ISessionDataStatus state))
                            break;

                        if (!(value.GetValue(1) is string sessionName))
                            break;

                        // A message box with an OK button and an empty caption is shown only when
                        // the status returns a string message for that session.
                        if (state.GetMessage(sessionName) is string massege) {
                            MessageBoxModelView mbmv = new MessageBoxModelView(massege, string.Empty, MessageBoxButton.OK);
                            mbmv.ButtonAction += Mbmv_ButtonAction;

                            InnerWindow = mbmv;
                        }
                        break;
                    }
                case "ShwInnerWindow": {
                        // A null or empty value list clears the inner window. A first value that
                        // is not IControlContent also clears it, because the as-cast yields null.
                        if (value == null  ||  value.Length == 0) {
                            InnerWindow = null;
                        }
                        else {
                            InnerWindow = value[0] as IControlContent;
                        }
                    }
                    break;
                default: {
                        // Unknown types are only written to the console and the log file; no
                        // exception is thrown to the caller.
                        var ee = new Exception($"{nameof(DockWindowStaffProfileController)}.Response: Nieobsługiwany typ wywołania {type}");
                        Console.WriteLine(ee.Message);
                        DalbeBex.Diagnostic.LogFile.Report(TraceEventType.Error, ee);
                    }
                    break;
            }
        }

        protected override void RefreshDataInDockWindow() {
            base.RefreshDataInDockWindow();

            DataSets.uzytkownicyRow currentDataRow = this.StoreViewModels.Resolve<StaffProfileModelView>(STAFF_PROFILE).StaffCurrentDataRow;

            if (currentDataRow != null) {
                // The title is the surname followed by the first name from the loaded row.
                this.Title = $"{currentDataRow["Nazwisko"]?.ToString()} {currentDataRow["Imie"]?.ToString()}";
                if (this.DockWindow != null) {
                    // The window is renamed from the row's own id, so the staff list's lookup by
                    // name finds it. This is skipped while no DockWindow is attached.
                    this.DockWindow.Name = GetStaffDataName(currentDataRow.id);
                }
            }
            else {
                // With no row loaded, the title falls back to the localized profile title and the
                // name to the id-less form.
                this.Title = LanguageDict.GetTextPath(Authentication.Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, nameof(Title));
                if (this.DockWindow != null) {
                    this.DockWindow.Name = GetStaffDataName(-1);
                }

            }
        }

        private void Mbmv_ButtonAction(object sender, MessageBoxResult e) {
            // Closes the session message box on any button result.
            InnerWindow = null;
        }

        public void Load() {
            this.ToString();
        }
        public void Save() {
            this.ToString();
        }
    }
}
