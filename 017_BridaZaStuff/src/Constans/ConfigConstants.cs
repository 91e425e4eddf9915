/*
 * Compile-time constants for application naming, configuration file names, default storage paths,
 * web endpoints, registry value names, a command-line switch and the password rule. Because they
 * are const, their values are copied into every assembly that uses them, so changing one means
 * rebuilding those callers as well. Several strings hold brace tokens or format slots that callers
 * must fill in before use.
 */
namespace BridaZa.Stuff.Constans
{
    public static class ConfigConstants
    {
        public const string COMPANY_NAME                        = "Solveno";
        public const string APPLICATION_NAME                    = "BridaZa";
        /// <summary>
        /// A WPF pack URI pointing at an icon compiled as a resource into the assembly named in its
        /// path. Renaming that assembly breaks this reference.
        /// </summary>
        public const string APPLICATION_ICON_URI                = "pack://application:,,,/BridaZa;component/Resources/bridaZa.ico";
        public const string CONFIG_FILENAME                     = "App.config";
        public const string CONFIG_MACHINE_FILENAME             = "Machine.config";
        public const string BACKUP_PATH_SUFFIX                  = "_kopia_bazy";
        /// <summary>
        /// A SQL Server LocalDB instance name, written as a verbatim string so the backslash stays
        /// literal.
        /// </summary>
        public const string LOCALDB_DEFAULT_SERWER              = @"(localdb)\v11.0";
        /// <summary>
        /// {ProgramData} is a token, not a real folder, and must be replaced before the path is
        /// used. The doubled backslashes are escapes in a regular string.
        /// </summary>
        public const string LOCALDB_DEFAULT_FILE                = "{ProgramData}\\bridaza.mdf";
        public const string LICZNIK_NIEPLYNNOSCI_EXE_NAME       = "LicznikNieplynnosci.exe";
        public const string DOC_DEFAULT_PATH                    = "{ProgramData}\\doc\\";
        public const string DOC_FILE_DEFAULT                    = "{DEFAULT}-{TYPE}.pdf";
        /// <summary>
        /// This matches the {DEFAULT} token in the file name template above, and the next constant
        /// matches its {TYPE} token. For example, replacing them with A and B gives "A-B.pdf".
        /// </summary>
        public const string DOC_TYPE_PARAM_PART                 = "{DEFAULT}";
        public const string DOC_KIND_PARAM_PART                 = "{TYPE}";
        public const string WEB_PAGE_BRIDAZA                     = "https://portal.example";
        public const string WEB_PAGE_BRIDAZA_API                 = "https://api.portal.example";
        public const string WEB_PAGE_BRIDAZA_TEST                = "https://test.portal.example";
        public const string WEB_PAGE_BRIDAZA_API_TEST            = "https://test.api.portal.example";
        public const string WEB_DOMAIN_SOLVENO                  = "https://vendor.example";
        /// <summary>
        /// A query string starting with '?', so it can only be appended to a URL that has no query
        /// part yet.
        /// </summary>
        public const string WEB_PAGE_BRIDAZA_DEBUG               = "?XDEBUG_SESSION_START=netbeans-xdebug";
        public const string WEB_PAGE_BRIDAZA_WS                  = "/wskk";
        public const string WEB_PAGE_BRIDAZA_PT                  = "/pt/";
        public const string WEB_PAGE_API_REPORT                 = "/bridaza/crash_reports";
        public const string WEB_PAGE_BRIDAZA_WS_PRICELIST        = "/wskk/lic/pricelist";
        public const string WEB_PAGE_BRIDAZA_WS_ORDER            = "/wskk/lic/order";
        public const string WEB_PAGE_BRIDAZA_WS_URIAUTHAPP       = "/wskk/auapp";
        /// <summary>
        /// A composite format string with two slots, {0} and {1}. It needs String.Format with two
        /// arguments.
        /// </summary>
        public const string WEB_PAGE_BRIDAZA_WS_URIPORTALACCESS  = "/ca/app/{0}/{1}";
        public const string WEB_PAGE_BRIDAZA_WS_URICHECKUPDATE   = "/wskk/checkup";
        public const string WEB_PAGE_BRIDAZA_WS_LICORD           = "/wskk/lic/licord";

        public const string WEB_PAGE_BRIDAZA_WS_TERMS            = "/regulamin";
        public const string WEB_PAGE_BRIDAZA_WS_PRIVACYPOLICY    = "/polityka-prywatnosci";
        public const string WEB_PAGE_BRIDAZA_WS_DOWNLOAD         = "/pobierz";
        public const string WEB_PAGE_BRIDAZA_WS_HISTORY_VER      = "/page/historia-wersji";
        public const string WEB_PAGE_BRIDAZA_HELP                = "/index.php/faq/";
        /// <summary>
        /// Ends with a hyphen instead of a slash, so the caller appends the rest of the path
        /// directly.
        /// </summary>
        public const string WEB_PAGE_BRIDAZA_WS_TRAINING         = "/r/szkolenia-";
        public const string WEB_PAGE_BRIDAZA_WS_ACCESSRECOVERY_PASSWORD= "/wskk/accessrecovery/password";
        public const string WEB_PAGE_BRIDAZA_WS_ACCESSRECOVERY_PASSWORD_VERIFICATION = "/wskk/accessrecovery/password/verification";
        public const string WEB_PAGE_BRIDAZA_WS_ACCESSRECOVERY_USERNAME= "/wskk/accessrecovery/username";

        public const string REGISTRY_KEY_BRIDAZA                 = @"Software\Solveno\BridaZa";
        public const string REGISTRY_VAL_LAST_OPEN_MACHINE_CONFIG = "LastOpenMachineConfig";
        public const string REGISTRY_VAL_MAINWINDOW_POS         = "MainWindowPosition";

        public const string CMD_ARG_SHOW_CRASH_REPORT           = "/crashreport";

        /// <summary>
        /// The smallest number of characters a password may have.
        /// </summary>
        public const int MIN_PASSWORD_LENGTH                    = 8;
    }
}
