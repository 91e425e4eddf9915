namespace BridaZa.Patients.Resource.Language
{
    class PrefixResources
    {
        public static string TABLE_NAME = "pacjenci";
        /// <summary>
        /// Keys for this module are built by plain concatenation, so each derived prefix ends with
        /// a dot, e.g. "txt.BridaZa.Patients." + "Edit." gives "txt.BridaZa.Patients.Edit.".
        /// </summary>
        public static string LANGUAGE_PREFIX = "txt.BridaZa.Patients.";
        /// <summary>
        /// Unlike the other prefixes this one has no trailing dot.
        /// </summary>
        public static string LANGUAGE_PREFIX_GROUP = "txt.BridaZa.Patients.Groups";

        public static string LANGUAGE_PREFIX_EDIT = LANGUAGE_PREFIX + "Edit.";
        public static string LANGUAGE_PREFIX_PATIENT_DATA = LANGUAGE_PREFIX + "PatientData.";
        public static string LANGUAGE_PREFIX_DELETE = LANGUAGE_PREFIX + "Delete.";

        public static string LANGUAGE_PREFIX_ACCESS = LANGUAGE_PREFIX + "Access.";
        public static string LANGUAGE_PREFIX_LIST = LANGUAGE_PREFIX + "List.";
        public static string LANGUAGE_PREFIX_CASE = LANGUAGE_PREFIX + "Case.";

        public static string LANGUAGE_PRIMARY_DATA = LANGUAGE_PREFIX + "PrimaryData.";
        public static string LANGUAGE_LIST_OF_DOCUMENTS = LANGUAGE_PREFIX + "ListOfDocuments.";

    }
}
