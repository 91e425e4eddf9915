/*
 * Bindable view model that holds a private observable collection of user role elements, created
 * empty and never filled by the empty constructor.
 */
using DalbeBex.Collections;
using BridaZa.Authentication.Users.Elements;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Stuff.Providers.Database;
using Prism.Mvvm;

namespace BridaZa.Authentication.Features.Employees.ViewModels;

public class EmployeeUserRoleViewModel : BindableBase
{
    private KObservableCollection<UserRoleElement> listOfAvaliableRoles = new();

    public EmployeeUserRoleViewModel()
    {

    }
}
