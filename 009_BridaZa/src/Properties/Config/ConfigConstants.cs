namespace BridaZa.Properties.Config
{
    public enum ExternalDocumentType
    {
        Podrecznik,
        Instrukcja
    }

    public static class ConfigConstants
    {
        public const string COMPANY_NAME = "Solveno";
        public const string APPLICATION_NAME = "BridaZa";
        public const string APPLICATION_ICON_URI = "pack://application:,,,/BridaZa;component/Resources/bridaZa.ico";
        public const string CONFIG_FILENAME = "App.config";
        public const string CONFIG_MACHINE_FILENAME = "Machine.config";
        public const string BACKUP_PATH_SUFFIX = "_kopia_bazy";
        public const string LOCALDB_DEFAULT_SERWER = "(localdb)\\v11.0";
        public const string LOCALDB_DEFAULT_FILE = "{ProgramData}\\bridaza.mdf";
        public const string LICZNIK_NIEPLYNNOSCI_EXE_NAME = "LicznikNieplynnosci.exe";

        public const string DOC_DEFAULT_PATH = "{ProgramData}\\doc\\";
        public const string DOC_PODRECZNIK_FILE_DEFAULT = "{DEFAULT}-Podrecznik.pdf";
        public const string DOC_INSTRUKCJA_FILE_DEFAULT = "{DEFAULT}-Instrukcja.pdf";
        public const string DOC_INSTRUKCJA_PARAM_PART = "{DEFAULT}";
        public const string WEB_PAGE_BRIDAZA2 = "https://dit.solveno.example";
        public const string WEB_PAGE_BRIDAZA_TEST2 = "https://test.dit.solveno.example";
        public const string WEB_DOMAIN_SOLVENO = "https://solveno.example";

        
#if DEBUG
        public const string WEB_PAGE_BRIDAZA_DEBUG = "?XDEBUG_SESSION_START=netbeans-xdebug";
#else
        public const string WEB_PAGE_BRIDAZA_DEBUG = "";
#endif

        public const string WEB_PAGE_BRIDAZA_WS = "/wskk";
        public const string WEB_PAGE_BRIDAZA_PT = "/pt/";
        public const string WEB_PAGE_BRIDAZA_WS_PRICELIST = WEB_PAGE_BRIDAZA_WS + "/lic/pricelist";
        public const string WEB_PAGE_BRIDAZA_WS_ORDER = WEB_PAGE_BRIDAZA_WS + "/lic/order";
        public const string WEB_PAGE_BRIDAZA_WS_URIAUTHAPP = WEB_PAGE_BRIDAZA_WS + "/auapp";
        public const string WEB_PAGE_BRIDAZA_WS_URIPORTALACCESS = "/ca/app/{0}/{1}";
        public const string WEB_PAGE_BRIDAZA_WS_URICHECKUPDATE = WEB_PAGE_BRIDAZA_WS + "/checkup";
        public const string WEB_PAGE_BRIDAZA_WS_LICORD = WEB_PAGE_BRIDAZA_WS + "/lic/licord";
        public const string WEB_PAGE_BRIDAZA_WS_TERMS = "/regulamin";
        public const string WEB_PAGE_BRIDAZA_WS_PRIVACYPOLICY = "/polityka-prywatnosci";
        public const string WEB_PAGE_BRIDAZA_WS_DOWNLOAD = "/pobierz";
        public const string WEB_PAGE_BRIDAZA_WS_HISTORY_VER = "/page/historia-wersji";
        public const string WEB_PAGE_BRIDAZA_WS_TRAINING = "/r/szkolenia-";
        public const string WEB_PAGE_BRIDAZA_WS_ACCESSRECOVERY_PASSWORD = WEB_PAGE_BRIDAZA_WS + "/accessrecovery/password";
        public const string WEB_PAGE_BRIDAZA_WS_ACCESSRECOVERY_PASSWORD_VERIFICATION = WEB_PAGE_BRIDAZA_WS + "/accessrecovery/password/verification";
        public const string WEB_PAGE_BRIDAZA_WS_ACCESSRECOVERY_USERNAME = WEB_PAGE_BRIDAZA_WS + "/accessrecovery/username";
    }

}
