/*
 * Lets a signed-in user set a new password, checking it before saving it through the
 * authentication view model and service. The constructor takes the view model, the service and two
 * flags, then binds the window to itself. The Next command validates the two password boxes, in
 * order, against length, against each other and against the stored hash. Only when all three
 * checks pass does it write the new credentials and update remembered-password state. Either
 * command closes the window, and only a successful Next sets DialogResult to true.
 */
using DalbeBex;
using DalbeBex.Common;
using DalbeBex.MVVM;
using BridaZa.Authentication;
using BridaZa.Stuff.Constans;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.ElementySystemu.Authorization {

    public partial class LoginChangePassword : Window, INotifyPropertyChanged {

        #region PROPERTIES

        /// <summary>
        /// Each private setter raises PropertyChanged only when the value actually changes, so XAML
        /// bindings on this window refresh once per real assignment.
        /// </summary>
        private AuthenticationViewModel authenticationViewModel;
        public AuthenticationViewModel AuthenticationViewModel {
            get => authenticationViewModel;
            private set {
                if (object.Equals(authenticationViewModel, value)) return;
                authenticationViewModel = value;
                OnPropertyChanged();
            }
        }

        private ICommand btNextCommand;
        public ICommand BtNextCommand {
            get => btNextCommand;
            private set {
                if (object.Equals(btNextCommand, value)) return;
                btNextCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand btCancelCommand;
        public ICommand BtCancelCommand {
            get => btCancelCommand;
            private set {
                if (object.Equals(btCancelCommand, value)) return;
                btCancelCommand = value;
                OnPropertyChanged();
            }
        }

        private bool checkOldPassword;
        public bool CheckOldPassword {
            get => checkOldPassword;
            private set {
                if (checkOldPassword == value) return;
                checkOldPassword = value;
                OnPropertyChanged();
            }
        }

        private bool passwordExpired;
        public bool PasswordExpired {
            get => passwordExpired;
            private set {
                if (passwordExpired == value) return;
                passwordExpired = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to true and has a public setter so the view can bind to it, and it is read only
        /// when Next succeeds.
        /// </summary>
        private bool _removePasswordOtherComputer = true;
        public bool RemovePasswordOtherComputer {
            get => _removePasswordOtherComputer;
            set {
                if (_removePasswordOtherComputer == value) return;
                _removePasswordOtherComputer = value;
                OnPropertyChanged();
            }
        }

        #endregion // PROPERTIES

        #region VARIABLES

        private AuthenticationService authenticationService;

        #endregion // variables

        #region CONSTRUCTOR

        /// <summary>
        /// DataContext and both commands are assigned before InitializeComponent, so bindings
        /// created while the XAML loads already see non-null commands and view model.
        /// </summary>
        public LoginChangePassword(AuthenticationViewModel authViewModel, AuthenticationService authService, bool checkOldPassword, bool passwordExpired) {
            this.authenticationService = authService;
            this.PasswordExpired = passwordExpired;
            this.CheckOldPassword = checkOldPassword;
            this.AuthenticationViewModel = authViewModel;
            DataContext = this;
            BtNextCommand = new RelayCommand(BtNextExecute, CanBtNextExecute);
            BtCancelCommand = new RelayCommand(BtCancelExecute);
            InitializeComponent();
        }

        #endregion // CONSTRUCTOR

        #region METHODS
        /// <summary>
        /// KLAWISZ ZATWIERDZAJĄCY
        /// </summary>
        private void BtNextExecute() {
            // The using block disposes the WaitCursor on every exit path, including the three
            // early returns after an error message.
            using(WaitCursor cursor = new WaitCursor()) {
                KomIdentity kIdentity = AuthenticationViewModel.UserPrincipal.Identity;
                // Both entries are hashed with the same user name, so two identical plain
                // passwords give identical hashes and can be compared as strings.
                string mdPass1 = KomIdentity.GetPasswordHash(AuthenticationViewModel.UserPrincipal.Identity.Name, passwordBox1.GetPlainPassword());
                string mdPass2 = KomIdentity.GetPasswordHash(AuthenticationViewModel.UserPrincipal.Identity.Name, passwordBox2.GetPlainPassword());
                // Length is checked on the plain text of the first box only, since the next step
                // ensures both boxes match.
                if (passwordBox1.GetPlainPassword().Length < ConfigConstants.MIN_PASSWORD_LENGTH) {
                    MessageBox.Show(
                        DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginPasswordLength"),
                        DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginTitle"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }
                if (string.Equals(mdPass1, mdPass2, StringComparison.Ordinal) == false) {
                    MessageBox.Show(
                        DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginPasswordMustBeSame"),
                        DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginTitle"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }
                // A new hash equal to the identity's current PasswordHash means the user typed the
                // old password again, which is refused.
                if (mdPass1.Equals(kIdentity.PasswordHash, StringComparison.Ordinal)) {
                    MessageBox.Show(
                        DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginPasswordMustBeOther"),
                        DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginTitle"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }
                BridaZa.Authentication.DataSets.uzytkownicyRow rowUser = (BridaZa.Authentication.DataSets.uzytkownicyRow)kIdentity.GetDBRow(kIdentity.Id);
                // The row is updated with the new password first, and CreateOrUpdateUser then
                // persists it and records a UserPasswordChanged activity.
                KomIdentity.SetUserAndPassword(this.AuthenticationViewModel.DatabaseProvider, rowUser, rowUser.Nazwa, passwordBox1.GetPlainPassword());
                BridaZa.Authentication.DataSets.EmployeeCertificatesDataTable dsRoles = new BridaZa.Authentication.DataSets.EmployeeCertificatesDataTable();
                AuthenticationViewModel.CreateOrUpdateUser(rowUser, BridaZa.Stuff.Services.Activity.EnumActivity.UserPasswordChanged);
                // Clearing other computers uses the row id, while saving on this computer uses the
                // login name.
                if (RemovePasswordOtherComputer) {
                    authenticationService.ClearRememberPasswordOtherComputer(rowUser.id);
                }
                // The view model's SavePassword choice decides whether this computer keeps or
                // drops its remembered password.
                if (AuthenticationViewModel.SavePassword) {
                    authenticationService.SetRememberPassword(rowUser.Nazwa);
                }
                else {
                    authenticationService.ClearRememberPasswordOnThisComputer();
                }
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so callers can tell cancel apart from the true set
        /// by a successful Next.
        /// </summary>
        private void BtCancelExecute() {
            Close();
        }

        private bool CanBtNextExecute() {
            var p = AuthenticationViewModel?.UserPrincipal?.Identity;
            return true;
        }

        #endregion // METHODS

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion // INotifyPropertyChanged
    }
}
