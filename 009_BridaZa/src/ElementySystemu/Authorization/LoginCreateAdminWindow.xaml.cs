/*
 * Collects the first user account, checking it and creating it through the authentication view
 * model. The constructor binds the view model, listens to its PropertyChanged and fills the
 * embedded user editor with an existing row or a new one. Creating takes two clicks. In FirstUser
 * mode a click validates the fields and switches the editor to its summary mode. The next click
 * assigns roles, sets the password and asks the view model to save. The view model answers through
 * property notifications: an existing user gets a warning, and a created user closes the window
 * with DialogResult true.
 */
using DalbeBex;
using DalbeBex.Common;
using DalbeBex.MVVM;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication;
using BridaZa.Authentication.Users;
using BridaZa.Stuff.Components;
using BridaZa.Stuff.Constans;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;

namespace BridaZa.ElementySystemu.Authorization {
    /// <summary>
    /// OKNO PIERWSZEGO LOGOWANIA
    /// </summary>
    public partial class LoginCreateAdminWindow : Window, IView, INotifyPropertyChanged {
        private DataRowView _userRowView;
        private DataRowView userRowView {
            get => _userRowView;
            set {
                if (object.Equals(_userRowView, value)) return;
                _userRowView = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// A cast of DataContext, so it is null when ViewModel is null and throws if DataContext
        /// holds another IComponentViewModel type.
        /// </summary>
        public AuthenticationViewModel AuthenticationViewModel {
            get => (AuthenticationViewModel)ViewModel;
        }
        public IComponentViewModel ViewModel {
            get => DataContext as IComponentViewModel;
            set {
                if (object.Equals(ViewModel, value)) return;
                DataContext = value;
                // AuthenticationViewModel is derived from ViewModel, so its binding is notified as
                // well.
                OnPropertyChanged(nameof(AuthenticationViewModel));
                OnPropertyChanged();
            }
        }

        #region CONSTRUCTOR

        public LoginCreateAdminWindow(AuthenticationViewModel viewModel) {
            ViewModel = viewModel;
            viewModel.PropertyChanged += viewModel_PropertyChanged;
            // InitializeComponent must run before ucUserEdit is used, because that field is
            // created by the XAML.
            InitializeComponent();
            ucUserEdit.DatabaseProvider = viewModel.DatabaseProvider;
            long idUser = viewModel.UserPrincipal.Identity.Id;
            BridaZa.Authentication.DataSets.uzytkownicyRow rowUser = null;
            // A negative identity id, or no row found for it, leads to a freshly created row view.
            if (idUser >= 0) {
                rowUser = (BridaZa.Authentication.DataSets.uzytkownicyRow)viewModel.UserPrincipal.Identity.GetDBRow(idUser);
                if (rowUser != null) {
                    // The edit source is the first entry of the row's table default view.
                    userRowView = rowUser.Table.DefaultView[0];
                }
            }
            if (rowUser == null) {
                userRowView = KomIdentity.CreateNewDBRowView(AuthenticationViewModel.DatabaseProvider);
            }
            ucUserEdit.DataContext = userRowView;
        }
        #endregion // CONSTRUCTOR

        private void viewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(AuthenticationViewModel.UserAlreadyExists):
                    MessageBox.Show(AuthenticationNotifyProperties.STR_USER_ALREADY_EXISTS,
                                    AuthenticationNotifyProperties.STR_CREATE_USER, 
                                    MessageBoxButton.OK, 
                                    MessageBoxImage.Warning);
                    break;
                case nameof(AuthenticationViewModel.UserHasBeenCreated):
                    // The handler is detached and ViewModel cleared before closing, so the window
                    // stops listening to the view model.
                    DialogResult = true;
                    AuthenticationViewModel.PropertyChanged -= viewModel_PropertyChanged;
                    ViewModel = null;
                    Close();
                    break;
                default:
                    break;
            }
        }

        private void btCreate_Click(object sender, RoutedEventArgs e) {
            // Checks run in order: matching passwords, then CheckFields, where any non-empty text
            // is shown as the error, then minimum length.
            if (ucUserEdit.tbPass2.GetPlainPassword() != ucUserEdit.tbPass1.GetPlainPassword()) {
                MessageBox.Show(BridaZa.MainContentGov.Ustawienia.UserEdit.PASSWORD_DONT_MATCH, BridaZa.MainContentGov.Ustawienia.UserEdit.USER_ACCOUNT, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string notValid = ucUserEdit.CheckFields();
            if (notValid.Length > 0) {
                MessageBox.Show(notValid, "Konto", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (ucUserEdit.tbPass1.GetPlainPassword().Length < ConfigConstants.MIN_PASSWORD_LENGTH) {
                MessageBox.Show(DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtLoginPasswordLength"), "Konto", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The first valid click only switches the editor to summary mode and relabels the
            // buttons, and creation happens on the next click.
            if (ucUserEdit.WorkType == MainContentGov.Ustawienia.WorkTypeEnum.FirstUser) {
                ucUserEdit.WorkType = MainContentGov.Ustawienia.WorkTypeEnum.FirtUserSummary;
                lWelcome.Visibility = Visibility.Collapsed;
                btCreate.Content = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtCreateAdminWindow_Summary_Create_Without_Remember");
                btCancel.Content = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtCreateAdminWindow_Summary_Cancel");
            }
            else {
                //STWORZENIE PIERWSZEGO UŻYTKOWNIKA
                UserRole ur = new UserRole(this.AuthenticationViewModel.DatabaseProvider);
                string loginName = userRowView["Nazwa"] as string;
                // IsChecked is a nullable bool, so "== true" treats null as unchecked. Checked
                // gives a comma-joined list of every role name, such as roles A and B giving
                // "A,B", and otherwise only "Administrator".
                userRowView["Role"] = ucUserEdit.radioUserAll.IsChecked == true ? String.Join(",", ur.GetAllRolesName()) : "Administrator";
                KomIdentity.SetUserAndPassword(this.AuthenticationViewModel.DatabaseProvider, userRowView.Row, loginName, ucUserEdit.tbPass1.GetPlainPassword());
                // Success is reported through the UserHasBeenCreated notification that
                // viewModel_PropertyChanged handles.
                AuthenticationViewModel.CreateOrUpdateUser((BridaZa.Authentication.DataSets.uzytkownicyRow)userRowView.Row, BridaZa.Stuff.Services.Activity.EnumActivity.UserCreated);
            }
        }

        private void tb_KeyDown(object sender, KeyEventArgs e) {
            // Enter acts like clicking Create unless the Cancel button has focus. The null
            // arguments are harmless because btCreate_Click does not read them.
            if (e.Key == Key.Enter && btCancel.IsFocused == false) {
                btCreate_Click(null, null);
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {

        }

        /// <summary>
        /// The explicit IView implementation opens the window modelessly through Window.Show.
        /// </summary>
        void IView.Show() {
            base.Show();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
