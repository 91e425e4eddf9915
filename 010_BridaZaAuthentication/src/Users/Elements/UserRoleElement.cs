/*
 * Holds a role's id and code with display texts from the text dictionary under the role prefix;
 * Name and Description read the same key, and ToolTip reads "ToolTip." plus the code.
 */
using DalbeBex.Resources.Lang.TextDict;
using Prism.Mvvm;
using System.ComponentModel;

namespace BridaZa.Authentication.Users.Elements
{
    public class UserRoleElement : BindableBase
    {
		public int Id { get; }
		public string Code { get;}
		public string Name { get; }
		public string Description { get; }
		public string ToolTip { get; }

		public UserRoleElement(int id, string code)
        {
			Id = id;
			Code = code;
			Name = LanguageDict.GetText($"{Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_ROLES}{code}");
			Description = LanguageDict.GetText($"{Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_ROLES}{code}");
			ToolTip = LanguageDict.GetText($"{Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_ROLES}ToolTip.{code}");
		}
	}
}
