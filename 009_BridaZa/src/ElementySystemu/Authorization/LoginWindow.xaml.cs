using System.Windows;

namespace BridaZa.ElementySystemu.Authorization
{
    /// <summary>
    /// The login window the launcher opens: signs in the user remembered on this computer at once, else asks
    /// for the login and password; an expired password must be changed (LoginChangePassword) before the main
    /// window opens. Closing it without a sign-in ends the program.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public AuthenticationViewModel ViewModel { get; }

        /// <summary>Sign in the user remembered on this computer at once; off after a log-out, which ends at the login form.</summary>
        public bool SignInRememberedUser { get; set; } = true;

        public LoginWindow(AuthenticationViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>The title names the version of the database the program works on.</summary>
        public void UpdateTitleWIthDbVer()
        {
            Title = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginTitle") + " (baza danych v" + ViewModel.DatabaseProvider.ComplexFunctions.GetDatabaseVersion() + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Init();
            // A database without users: the first administrator is created before anyone can sign in.
            if (!ViewModel.UsersExist() && new LoginCreateAdminWindow(ViewModel) { Owner = this }.ShowDialog() != true)
            {
                Close();
                return;
            }
            // Dictionaries still empty (first run): the initial package is chosen before anyone signs in.
            var databaseInitialize = new BridaZa.ElementySystemu.Database.Initialization.DatabaseInitializeModel(BridaZa.Properties.Config.GlobalConfig.Current.ConnectionStringFactory);
            if (!databaseInitialize.CheckInitializeStatus() && !databaseInitialize.ShowWizardWindow(this))
            {
                Close();
                return;
            }
            if (!SignInRememberedUser || ViewModel.UserName == null)
                return;
            AuthenticationViewModel.LoginResult result = ViewModel.LoginRemembered();
            // An expired password is changed first, as at a sign-in by password.
            if (result == AuthenticationViewModel.LoginResult.Failed
                || result == AuthenticationViewModel.LoginResult.PasswordExpired && !ChangeExpiredPassword())
                return;
            OpenMainWindow();
        }

        private void btLogin_Click(object sender, RoutedEventArgs e)
        {
            AuthenticationViewModel.LoginResult result = ViewModel.Login(passwordBox.GetPlainPassword());
            if (result == AuthenticationViewModel.LoginResult.Failed)
                return;
            if (result == AuthenticationViewModel.LoginResult.PasswordExpired && !ChangeExpiredPassword())
                return;
            if (result == AuthenticationViewModel.LoginResult.Authenticated)
                ViewModel.ApplySavePassword();
            OpenMainWindow();
        }

        /// <summary>The new password the expired one gives way to; refused, the user is signed out and stays at the login form.</summary>
        private bool ChangeExpiredPassword()
        {
            if (new LoginChangePassword(ViewModel, ViewModel.Service, false, true) { Owner = this }.ShowDialog() == true)
                return true;
            ViewModel.Logout();
            return false;
        }

        private void OpenMainWindow()
        {
            var mainWindow = new MainWindow(ViewModel);
            Application.Current.MainWindow = mainWindow;
            mainWindow.Show();
            Close();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
