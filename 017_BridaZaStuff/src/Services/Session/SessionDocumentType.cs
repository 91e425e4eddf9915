/*
 * String constants naming record kinds for session calls. They are const, so their values compile
 * into every caller, and changing one needs callers rebuilt. Values differ in case and length, and
 * none is derived from its name, so match them exactly as written.
 */
namespace BridaZa.Stuff.Services.Session
{
    public static class SessionDocumentType
    {
        public const string SETTINGS = "settings";
        public const string DOCUMENT = "document";
        public const string ORGANIZATIONAL_UNIT = "orgStruct";
        public const string USERS = "uzytkownic";
        public const string HAS_THERAPY = "planTerapi";
        public const string LICENSE = "license";
        public const string SETTINGS_PERMISSION = "UserPrinci";
        public const string DICTIONARIES = "dictionari";
        public const string STUDY = "badania";
        public const string EMPLOYEE = "employee";
        public const string EMPLOYEE_TEAM = "employee_team";
        public const string PATIENT = "pacjenci";
        public const string PATIENT_GROUP = "patient_group";
    }
}
