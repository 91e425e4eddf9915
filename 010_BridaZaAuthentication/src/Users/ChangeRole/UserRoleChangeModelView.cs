/*
 * Declares a bindable view model that adds no state or members beyond an empty constructor.
 */
using DalbeBex.MVVM;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Data;
using BridaZa.Authentication.Properties;
using BridaZa.Stuff.Providers.Users;
using Prism.Mvvm;

namespace BridaZa.Authentication.Users.ChangeRole
{
	public class UserRoleChangeModelView:BindableBase
	{
		public UserRoleChangeModelView()
        {
		}
	}
}
