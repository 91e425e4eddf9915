/*
 * Converts a comma-separated string of role codes into a ", "-joined list of localized role names;
 * ConvertBack throws NotSupportedException.
 */
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Properties;
using BridaZa.Authentication.Resources.Language;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BridaZa.Authentication.Users.Converters
{
    public class UserRoleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is string sValue && !string.IsNullOrWhiteSpace(sValue))
			{
				string[] roleNames = sValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				string[] stringRoles = new string[roleNames.Length];
				for (int i = 0; i < roleNames.Length; i++)
                {
					// Codes are not trimmed, so a space after a comma stays in the key. A "No
					// Label." result leaves the slot null for the Where below to drop: "A,B" with
					// only A found gives A's text alone.
					var role = LanguageDict.GetText($"{ResourcesPrefix.LANGUAGE_PREFIX_ROLES}{roleNames[i]}");
					if (role != "No Label.")
                    {
						stringRoles[i] = role;
					}
				}
				return string.Join(", ", stringRoles.Where(x => !string.IsNullOrWhiteSpace(x)));
			}
			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
