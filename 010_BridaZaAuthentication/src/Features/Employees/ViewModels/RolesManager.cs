/*
 * Keeps the roles assigned to the profile's employee and the roles still available in step, and
 * writes the assigned codes back to the employee's Role as a comma-joined string. The full role
 * list is loaded once at construction. Each time the profile raises PropertyChanged for Employee,
 * the assigned list is rebuilt from the Role string and the available list is recomputed. Add and
 * remove commands move roles between the lists, and both are disabled while the profile marks
 * roles read-only. Removing Administrator is refused while the user role service reports this
 * employee as the only administrator.
 */
using DalbeBex.Common;
using BridaZa.Authentication.Users;
using BridaZa.Authentication.Users.Elements;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CDockWindow = DalbeBex.Content.DockWindows.Interface;
using Lang = DalbeBex.Resources.Lang.TextDict;


namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    /// <summary>
    /// Menadżer uprawnień w widoku użytkownika.
    /// </summary>
    public class RolesManager : BindableBase
    {
        /// <summary>
        /// Read-only wrappers over the private collections: bindings see changes, but only this
        /// class mutates them.
        /// </summary>
        public ReadOnlyObservableCollection<UserRoleElement> AvaliableRoles { get; init; }
        public ReadOnlyObservableCollection<UserRoleElement> AssignedRole { get; init; }
        public DelegateCommand<UserRoleElement> RemoveRoleCommand { get; private set; }
        public DelegateCommand<UserRoleElement> AddRoleCommand { get; private set; }

        private ObservableCollection<UserRoleElement> _avaliableRoles = new();
        private ObservableCollection<UserRoleElement> _assignedRole = new();
        /// <summary>
        /// Every role element used by add, remove and parsing comes from this list, so instances
        /// stay shared across the two visible lists.
        /// </summary>
        private ObservableCollection<UserRoleElement> _fullListOfAvaliableRoles = new();
        /// <summary>
        /// Set only when Employee changes, so it reflects the roles as loaded, not later edits.
        /// </summary>
        private bool _hasAdmin;
        private UserRole _userRole;
        private EmployeeProfileModelView _profile;

        public RolesManager(EmployeeProfileModelView profile)

        {
            this._profile = profile;
            AvaliableRoles = new ReadOnlyObservableCollection<UserRoleElement>(_avaliableRoles);
            AssignedRole = new ReadOnlyObservableCollection<UserRoleElement>(_assignedRole);
            _userRole = new UserRole(profile.Controller.BridaZaWindow.DatabaseProvider);
            _fullListOfAvaliableRoles.AddRange(_userRole.GetAllRoleElements());
            // A weak handler, so the profile's event does not keep this manager alive; both lists
            // stay empty until Employee is first raised.
            WeakEventManager<EmployeeProfileModelView, PropertyChangedEventArgs>.AddHandler(profile, nameof(EmployeeProfileModelView.PropertyChanged), ProfileEventChanged);
            RemoveRoleCommand = new DelegateCommand<UserRoleElement>(RemoveExecute, CanRemoveExecute);
            AddRoleCommand = new DelegateCommand<UserRoleElement>(AddRoleExecute, CanAddExecute);
        }


        public bool HasRemovedOneAdminRole()
        {
            if (_hasAdmin is true)
            {
                // True only if the employee was loaded as an administrator, no Administrator code
                // (any case) remains assigned, and the service says the employee is the only
                // administrator.
                if (AssignedRole.Any(x => string.Equals(x.Code, "Administrator", StringComparison.CurrentCultureIgnoreCase)) is false)
                {
                    if (_userRole.ImOnlyAdministrator(_profile.Employee.Id) is true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        private void ProfileEventChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EmployeeProfileModelView.Employee))
            {
                if (_profile.Employee is not null)
                {
                    _assignedRole.Clear();
                    // Roles come back in full-list order, not string order; codes missing from the
                    // full list are dropped.
                    _assignedRole.AddRange(GetRolesFromString(_profile.Employee.Role));
                    PrepareAvaliableRoles();
                    var admin = AssignedRole.Any(x => x.Code == "Administrator");
                    if (admin != _hasAdmin)
                    {
                        _hasAdmin = admin;
                    }
                }
            }
        }


        private void PrepareAvaliableRoles()
        {
            _avaliableRoles.Clear();
            // Compares by Name, while parsing and commands match by Code.
            _avaliableRoles.AddRange(_fullListOfAvaliableRoles.Where(x => _assignedRole.Any(y => y.Name == x.Name) is false));
        }


        private void RefillRoleIn()
        {
            // E.g. codes Administrator and Worker give "Administrator,Worker"; the method needs a
            // non-null Employee.
            var roles = string.Join(',', _assignedRole.Select(x => x.Code));
            _profile.Employee.Role = roles;
        }


        private IEnumerable<UserRoleElement> GetRolesFromString(string roles)
        {
            if (roles is null) { yield break; }
            // Trimming and case-insensitive comparison let " worker" match a "Worker" role.
            var elems = roles.ToLower().Split(',', StringSplitOptions.TrimEntries);
            foreach (UserRoleElement? full in _fullListOfAvaliableRoles)
                if (elems.Any(x => string.Equals(full.Code, x, StringComparison.CurrentCultureIgnoreCase)))
                    yield return full;
        }


        private void AddRoleExecute(UserRoleElement role)
        {
            // Looks up the full-list instance so the same object is added to assigned and removed
            // from available.
            var f = _fullListOfAvaliableRoles.FirstOrDefault(x => string.Equals(x.Code, role.Code, StringComparison.CurrentCultureIgnoreCase));
            if (f is not null)
            {
                _assignedRole.Add(f);
                _avaliableRoles.Remove(f);
            }
            // Runs even when no role matched, rewriting Role from the current list.
            RefillRoleIn();
        }


        private void RemoveExecute(UserRoleElement role)
        {
            var f = _fullListOfAvaliableRoles.FirstOrDefault(x => string.Equals(x.Code, role.Code, StringComparison.CurrentCultureIgnoreCase));
            if (f is not null)
            {
                if (string.Equals(f.Code, "Administrator", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (_userRole.ImOnlyAdministrator(_profile.Employee.Id) is true)
                    {
                        // Returns before RefillRoleIn, leaving the assigned list and Role
                        // unchanged.
                        _profile.Controller.ShowMessageBox(
                            Lang.LanguageDict.GetText("txt.Authentication.User.Role.Administrator"),
                            Lang.LanguageDict.GetText("txt.Authentication.User.Role.NotRemoveOnlyAdministrator"),
                            System.Windows.MessageBoxButton.OK);
                        return;
                    }
                }
                _assignedRole.Remove(f);
                // Recomputed rather than inserted, so available roles keep full-list order.
                PrepareAvaliableRoles();
            }
            RefillRoleIn();
        }


        private bool CanAddExecute(UserRoleElement role)
        {
            // Roles can be added only while the profile's roles are not read-only.
            return _profile.IsRolesReadOnly is false;
        }


        private bool CanRemoveExecute(UserRoleElement role)
        {
            // Removal respects the profile's read-only flag, as adding does.
            return _profile.IsRolesReadOnly is false;
        }

    }
}
