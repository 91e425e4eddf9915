using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BridaZa.Authentication;
using BridaZa.Authentication.Data;
using BridaZa.Database.Connection;
using BridaZa.ElementySystemu.Database;
using BridaZa.Stuff.Components;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Activity;
using static BridaZa.Authentication.DataSets;

namespace BridaZa.ElementySystemu.Authorization
{
    /// <summary>
    /// The login of the program: signs a user in through the <see cref="AuthenticationService"/> (by login and
    /// password, or as the user remembered on this computer), makes the user the principal of the program,
    /// keeps or forgets the remembered user as the user chose, and signs out. The login window, the window
    /// that changes an expired password, the first administrator's window and the session work on it.
    /// </summary>
    public class AuthenticationViewModel : IComponentViewModel, INotifyPropertyChanged
    {
        /// <summary>What a sign-in ended with.</summary>
        public enum LoginResult
        {
            Failed,
            Authenticated,
            /// <summary>Signed in, but the password must be changed before the program opens.</summary>
            PasswordExpired
        }

        public AuthenticationService Service { get; }
        public IDatabaseProvider DatabaseProvider => Service.DatabaseProvider;

        public AuthenticationViewModel(AuthenticationService service)
        {
            Service = service;
            userPrincipal = NotSignedIn();
        }

        /// <summary>The principal before a sign-in: an identity with no user (Id -1), so the windows can ask for its data.</summary>
        private KomPrincipal NotSignedIn() => new KomPrincipal(new KomIdentity(DatabaseProvider));

        private string userName;
        public string UserName
        {
            get => userName;
            set { userName = value; OnPropertyChanged(); }
        }

        private bool savePassword;
        /// <summary>Remember the user on this computer (Windows account), so the next start signs in without a password.</summary>
        public bool SavePassword
        {
            get => savePassword;
            set { savePassword = value; OnPropertyChanged(); }
        }

        /// <summary>Roles given on the command line for this run (SYSTEM_EDITOR).</summary>
        public string SpecialRole { get; set; }

        private string errorMessage;
        public string ErrorMessage
        {
            get => errorMessage;
            private set { errorMessage = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The principal of the whole program, made at the first sign-in and set as the program's default
        /// principal, so Thread.CurrentPrincipal answers it on every thread and in every dispatcher operation
        /// (a value set on Thread.CurrentPrincipal flows with the execution context only, and WPF restores the
        /// context after each operation, such as the login window's Loaded); each sign-in and log-out sets its identity.
        /// </summary>
        private static KomPrincipal programPrincipal;

        private KomPrincipal userPrincipal;
        public KomPrincipal UserPrincipal
        {
            get => userPrincipal;
            private set
            {
                userPrincipal = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsAuthenticated));
                OnPropertyChanged(nameof(UserFirstSurNameLogin));
            }
        }

        public bool IsAuthenticated => UserPrincipal.Identity.IsAuthenticated;

        /// <summary>"Firstname Surname (login)" of the signed-in user.</summary>
        public string UserFirstSurNameLogin => !IsAuthenticated ? string.Empty
            : $"{UserPrincipal.Identity.Firstname} {UserPrincipal.Identity.Surname} ({UserPrincipal.Identity.Name})".Trim();

        /// <summary>Raised (as a property change) when the login a user is saved under is another user's.</summary>
        public bool UserAlreadyExists { get; private set; }
        /// <summary>Raised (as a property change) when a user has been saved.</summary>
        public bool UserHasBeenCreated { get; private set; }

        public string Status { get; private set; } = "notInitialize";
        public event EventHandler<StatusChangedEventArgs> StatusChangedEvent;

        public void Init()
        {
            UserName = Service.GetRememberLogin() ?? UserName;
            SavePassword = UserName != null;
            SetStatus("initialized");
        }

        /// <summary>Whether the database holds any user; without one the first administrator is created.</summary>
        public bool UsersExist()
        {
            using var use = DatabaseProvider.DatabaseUseFactory.Use();
            return Convert.ToInt32(new bridazaDataSetTableAdapters.uzytkownicy_minimumTableAdapter { Connection = use.Connection }.UserCountWithHidden()) > 0;
        }

        /// <summary>
        /// Signs the user in by login and password. A wrong login or password, or an inactive user, fails with
        /// the reason in <see cref="ErrorMessage"/>; an expired password signs in but asks for a new one.
        /// </summary>
        public LoginResult Login(string password)
        {
            KomIdentity identity;
            try
            {
                identity = Service.AuthenticateUser(UserName, password, SpecialRole);
            }
            catch (UnauthorizedAccessException ex)
            {
                ErrorMessage = ex.Message;
                return LoginResult.Failed;
            }
            ErrorMessage = null;
            return SignIn(identity);
        }

        /// <summary>Signs in the user remembered on this computer, if there is one.</summary>
        public LoginResult LoginRemembered()
        {
            KomIdentity identity = Service.AuthenticateUserRemember(false, SpecialRole);
            return identity == null ? LoginResult.Failed : SignIn(identity);
        }

        private LoginResult SignIn(KomIdentity identity)
        {
            identity.Settings = new Authentication.Users.UserSetting(DatabaseProvider.DatabaseUseFactory, identity.Id);
            if (programPrincipal == null)
                AppDomain.CurrentDomain.SetThreadPrincipal(programPrincipal = new KomPrincipal(identity));
            programPrincipal.SetIdentity(identity, new ServiceDataSet(DatabaseProvider));
            UserPrincipal = programPrincipal;
            new Activity(DatabaseProvider.DatabaseUseFactory).LogActivity(EnumActivity.Logged);
            if (identity.IsPasswordExpired(DatabaseProvider.GetUTCDateTime()))
                return LoginResult.PasswordExpired;
            return LoginResult.Authenticated;
        }

        /// <summary>Keeps the user remembered on this computer, or forgets it, as <see cref="SavePassword"/> says.</summary>
        public void ApplySavePassword()
        {
            if (SavePassword)
                Service.SetRememberPassword(UserPrincipal.Identity.Name);
            else
                Service.ClearRememberPasswordOnThisComputer();
        }

        public AuthenticateUserState CreateOrUpdateUser(uzytkownicyRow userRow, EnumActivity mode = EnumActivity.EDIT_USER)
        {
            AuthenticateUserState state = Service.CreateOrUpdateUser(userRow, mode);
            if (state == AuthenticateUserState.IsExisted)
            {
                UserAlreadyExists = true;
                OnPropertyChanged(nameof(UserAlreadyExists));
            }
            else if (state == AuthenticateUserState.Added || state == AuthenticateUserState.Updated)
            {
                UserHasBeenCreated = true;
                OnPropertyChanged(nameof(UserHasBeenCreated));
            }
            return state;
        }

        public void Logout()
        {
            if (!IsAuthenticated)
                return;
            new Activity(DatabaseProvider.DatabaseUseFactory).LogActivity(EnumActivity.LoggedOut);
            UserPrincipal = NotSignedIn();
            programPrincipal.SetIdentity(UserPrincipal.Identity);
        }

        private void SetStatus(string status)
        {
            string previous = Status;
            Status = status;
            StatusChangedEvent?.Invoke(this, new StatusChangedEventArgs(previous, status));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
