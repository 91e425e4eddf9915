/*
 * Builds text-dictionary key prefixes as a dotted hierarchy under "txt.Authentication.", with each
 * prefix concatenated from its parent. It also turns a Functionalities value into its localized
 * name by passing the functionality prefix and the enum member's name to LanguageDict.GetTextPath.
 */
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Properties;
using BridaZa.Stuff.Providers.Users;
using System;
using System.Collections.Generic;

namespace BridaZa.Authentication.Resources.Language
{
#pragma warning disable CA1050 // Declare types in namespaces
    internal static class ResourcesPrefix
#pragma warning restore CA1050 // Declare types in namespaces
    {
        public static string LANGUAGE_PREFIX = "txt.Authentication.";

        public static string LANGUAGE_PREFIX_USER = LANGUAGE_PREFIX + "User.";
        public static string LANGUAGE_PREFIX_ROLES = LANGUAGE_PREFIX_USER + "Role.";
        public static string LANGUAGE_PREFIX_LIST = LANGUAGE_PREFIX + "List.";
        public static string LANGUAGE_PREFIX_FUNCTIONALITIES = LANGUAGE_PREFIX_USER + "Functionality.";

        public static string LANGUAGE_PREFIX_TEAMS = LANGUAGE_PREFIX + "Teams.";
        public static string LANGUAGE_PREFIX_TEAMS_PROFILE = LANGUAGE_PREFIX_TEAMS + "Profile.";

        public static string LANGUAGE_PREFIX_STAFFS = LANGUAGE_PREFIX + "Employees.";
        public static string LANGUAGE_PREFIX_STAFF_HISTORY = LANGUAGE_PREFIX_STAFFS + "History.";
        public static string LANGUAGE_PREFIX_STAFF_PROFIL = LANGUAGE_PREFIX_STAFFS + "Profile.";
        /// <summary>
        /// Static initializers run in declaration order, so each parent is set before its child;
        /// this one yields "txt.Authentication.Employees.Profile.PrimaryData.".
        /// </summary>
        public static string LANGUAGE_PREFIX_STAFF_PRIMARY = LANGUAGE_PREFIX_STAFF_PROFIL + "PrimaryData.";
        public static string LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE = LANGUAGE_PREFIX_STAFF_PROFIL + "LackCertification.";

    }

	public static class ResourcesText
    {
		
		/// <summary>
		/// Enum.GetName returns the member's name, or null for a value that matches no named
		/// member.
		/// </summary>
		public static string GetPermisionName(Functionalities func)
			=> LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_FUNCTIONALITIES
				, Enum.GetName(typeof(Functionalities), func));
	}
}
