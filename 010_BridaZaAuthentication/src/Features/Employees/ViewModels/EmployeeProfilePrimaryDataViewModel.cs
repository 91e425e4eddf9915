/*
 * Holds the login, names, contact details and three password fields of an employee window's login
 * tab, with validation rules for password length, a matching repeated password and a non-empty
 * login. Every property setter goes through Set, which marks a change only when the value really
 * differs, and HasChanges in turn enables or disables SaveCommand. SaveData validates first and
 * then takes one of two paths: a new employee is sent with the USER role and a password record
 * with id -1, while a stored one gets SetNewUserAndPassword with the new hash and, on its own
 * profile, the old hash. Every hash comes from KomIdentity.GetPasswordHash, so it depends on the
 * login as well as the password.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Controllers;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Authentication.Users;
using BridaZa.Database.Extensions;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Documents.Enums;
using Prism.Commands;
using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    /// <summary>
    /// Login and password tab of an employee window. For a stored employee it changes the login
    /// and the password (asking the old one when users change their own); for a new employee
    /// (IdData below 0) it creates the employee from the names, contact and login, then shows the
    /// new employee's profile.
    /// </summary>
    public class EmployeeProfilePrimaryDataViewModel : DalbeBex.MVVM.Validator.ValidationBindableBase, IBookmark, IControl
    {
        /// <summary>
        /// The minimum length that AddRuleCorrectLength enforces for NewPassword1.
        /// </summary>
        public const int MinPasswordLength = 8;

        /// <summary>
        /// The login as last loaded or saved. Login holds the edited value, which can differ from
        /// it until a save succeeds.
        /// </summary>
        private string storedLogin;
        private string login, firstname, lastname, phone, email;
        private SecureString oldPassword, newPassword1, newPassword2;
        private bool hasChanges;

        public IEmployeeController Controller { get; }
        public DelegateCommand SaveCommand { get; }

        public string Title => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Title");
        public string Description => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Description");
        public bool BookmarkIsActive => true;
        public bool IsNew => Controller.IdData < 0;
        /// <summary>
        /// Compares the signed-in user's id with IdData; with no principal, the null never equals
        /// IdData, so the result is false.
        /// </summary>
        public bool IsOwnProfile => Controller.SessionService.Principal?.UserIdentity?.Id == Controller.IdData;
        public bool IsReadOnly => Controller.OpenMode == OpenModeEnum.ReadOnly || Controller.IsReadOnly;

        public string Login { get => login; set => Set(ref login, value); }
        public string Firstname { get => firstname; set => Set(ref firstname, value); }
        public string Lastname { get => lastname; set => Set(ref lastname, value); }
        public string Phone { get => phone; set => Set(ref phone, value); }
        public string Email { get => email; set => Set(ref email, value); }
        public SecureString OldPassword { get => oldPassword; set => Set(ref oldPassword, value); }
        public SecureString NewPassword1 { get => newPassword1; set => Set(ref newPassword1, value); }
        public SecureString NewPassword2 { get => newPassword2; set => Set(ref newPassword2, value); }

        public EmployeeProfilePrimaryDataViewModel(IEmployeeController controller)
        {
            Controller = controller;
            AuthValidatorHelper.AddRuleCorrectLength(Validator, () => NewPassword1, MinPasswordLength);
            AuthValidatorHelper.AddRuleCompare(Validator, () => NewPassword2, () => NewPassword1);
            Validator.AddRule(() => Login, x => !string.IsNullOrWhiteSpace(x), LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Login.Empty"));
            // Enabled only while the tab is editable and holds a change; HasChanges reports every
            // change of that flag to the command.
            SaveCommand = new DelegateCommand(async () => await SaveData(), () => !IsReadOnly && hasChanges);
            LoadData();
        }

        private void Set<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // SetProperty returns true only when the value actually differs, so assigning the same
            // text again does not mark a change.
            if (SetProperty(ref storage, value, propertyName))
                HasChanges = true;
        }

        /// <summary>ZAPISZ follows whether there is a change to save.</summary>
        private bool HasChanges
        {
            get => hasChanges;
            set
            {
                hasChanges = value;
                // Without this call, the button would keep its old enabled state after the flag
                // changes.
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// async void, so the constructor cannot await it; Login is filled after the view model
        /// already exists.
        /// </summary>
        private async void LoadData()
        {
            if (!IsNew)
            {
                var employee = await Controller.RequestServiceFactory.Prepare().GetRepository<EmployeeRepository>().GetEmployeeByIdAsync(Controller.IdData).ConfigureAwait(true);
                // Kept apart from Login because the old password's hash must use the login it was
                // stored under.
                storedLogin = employee?.Username;
                Login = storedLogin;
            }
            // Reset after Login is assigned, because that assignment went through Set and marked a
            // change.
            HasChanges = false;
        }

        /// <summary>Leaving the tab is refused while a change waits to be saved.</summary>
        public bool CanChangeBookmark(IBookmark bookmark)
        {
            // A read-only tab or one without changes never blocks moving to another tab.
            if (!hasChanges || IsReadOnly)
                return true;
            Controller.ShowMessageBox(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"),
                LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.PersonelHasChanged"), MessageBoxButton.OK);
            return false;
        }

        public async Task SaveData()
        {
            // All rules are run, so HasErrors also covers fields the user never touched.
            Validator.ValidateAll();
            if (IsReadOnly)
                return;
            if (HasErrors)
            {
                Controller.ShowMessageBox(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"),
                    string.Join(Environment.NewLine, Validator.GetAllErrors().Distinct()), MessageBoxButton.OK);
                return;
            }
            var repository = Controller.RequestServiceFactory.Prepare().GetRepository<EmployeeRepository>();
            // The hash trims and lower-cases the login, so "Anna " and "anna" with the same
            // password give the same hash, while any other login gives a different one.
            string newHash = KomIdentity.GetPasswordHash(Login, WPFCommonFunctions.convertSecureStringToString(NewPassword1));
            if (IsNew)
            {
                // Every employee created here starts with the USER role only.
                var employee = new EmployeeData { Username = Login, Firstname = Firstname, Lastname = Lastname, Phone = Phone, Email = Email, Role = UserRole.USER };
                // The employee's own rules are checked as well, not only the rules of this tab.
                employee.Validator.ValidateAll();
                if (employee.HasErrors)
                {
                    Controller.ShowMessageBox(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"),
                        string.Join(Environment.NewLine, employee.GetAllError().Distinct()), MessageBoxButton.OK);
                    return;
                }
                // A new employee has no id and no old password yet, so the password record carries
                // -1 and a null old hash.
                var answer = await repository.UpdateEmployeeData(employee, new EmployeeUserPasswordData(-1, null, Login, newHash)).ConfigureAwait(true);
                if (!ShowFailure(answer))
                {
                    // Only a controller of type DockWindowEmployeeProfileController reloads the
                    // window with the new employee's id; with any other controller, the tab stays
                    // as it is.
                    HasChanges = false;
                    (Controller as DockWindowEmployeeProfileController)?.ReloadDataAndShowPrimaryData(answer.GetAnswerObject<EmployeeData>().Id);
                }
            }
            else
            {
                // The stored hash joins the login as it was with the old password.
                string oldHash = IsOwnProfile ? KomIdentity.GetPasswordHash(storedLogin, WPFCommonFunctions.convertSecureStringToString(OldPassword)) : null;
                // Changing another user's password sends no old hash; only users changing their
                // own password must prove the old one.
                var answer = await repository.SetNewUserAndPassword(new EmployeeUserPasswordData(Controller.IdData, oldHash, Login, newHash)).ConfigureAwait(true);
                if (!ShowFailure(answer))
                {
                    // From now on the old-password hash is built with the saved login.
                    storedLogin = Login;
                    OldPassword = NewPassword1 = NewPassword2 = null;
                    // Clearing the passwords went through Set and marked a change again, so the
                    // flag is reset after that.
                    HasChanges = false;
                }
            }
        }

        private bool ShowFailure(Stuff.Providers.Database.IRequestAnswer answer)
        {
            if (answer.IsSuccessStatusCode)
                return false;
            // Returns true when the save failed; the shown text is the answer's message, or its
            // code when there is no message.
            Controller.ShowMessageBox(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"), answer.Message ?? answer.Code.ToString(), MessageBoxButton.OK);
            return true;
        }
    }
}
