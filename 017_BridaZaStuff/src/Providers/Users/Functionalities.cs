namespace BridaZa.Stuff.Providers.Users
{
    /// <summary>
    /// Permission codes. Each group starts at the base number of its FunctionalitiesGroup plus an
    /// offset, so, for example, DocumentShowList is 101.
    /// </summary>
    public enum Functionalities
    {
        None = 0,

        BooksView = 1,
        Dictionaries = 2,

        /// <summary>
        /// Members without an explicit value count on from here: DocumentCreate is 102 and
        /// DocumentHistory is 107.
        /// </summary>
        DocumentShowList = (int)FunctionalitiesGroup.Document + 1,
        DocumentCreate,
        DocumentEdit,
        DocumentView,
        DocumentDelete,
        DocumentBlock,
        DocumentHistory,
 
        UserListUsersView = (int)FunctionalitiesGroup.User + 1,
        UserListUsersEdit,
        UserListHistoryView,
        UserChangePermission,
        UserChangeActive,
        /// <summary>
        /// Explicit value 210; UserListShowAllUsers follows it as 211.
        /// </summary>
        UserEmployeeTeamManage = (int)FunctionalitiesGroup.User + 10,
        UserListShowAllUsers,
        UsersTemplatesSetting_DoctorWizard,

        SystemSettingEdit = (int)FunctionalitiesGroup.Settings + 1,
        SystemBackUpSetting,
        SystemDBSetting,
        SystemTherapyListView,
        SystemTherapyListEdit,
        /// <summary>
        /// Explicit value 407; the members after it run from 408 to 413.
        /// </summary>
        SystemLicenceView = (int)FunctionalitiesGroup.Settings + 7,
        SystemLicenceEdit,
        SystemNotificationRemove,
        SystemDataBaseUpdate,
        SystemPermisionModyfy,
        SystemOrganizationUnit,
        SystemRelationManager,

        PatientCreate = (int)FunctionalitiesGroup.Patient + 1,
        PatientEdit,
        PatientPreview,
        PatientDelete,
        /// <summary>
        /// PatientsGroupCreate is 610, but the next line restarts numbering at 605, so
        /// PatientChangeActive ends up as 607.
        /// </summary>
        PatientsGroupCreate = (int)FunctionalitiesGroup.Patient + 10,
        PatientIsVisibleWithoutGroup = (int)FunctionalitiesGroup.Patient + 5,
        PatientIsVisibleForAllEmployess,
        PatientChangeActive,

        /// <summary>
        /// Print is equal to the group base itself, 800.
        /// </summary>
        Print = (int)FunctionalitiesGroup.Print + 0,
    }

    /// <summary>
    /// Base numbers for Functionalities, set 100 apart so that each group has room for up to 99
    /// codes.
    /// </summary>
    enum FunctionalitiesGroup
    {
        Document = 100,
        User = 200,
        Licence = 300,
        Settings = 400,
        Register = 500,
        Patient = 600,

        Print = 800,
    }
}
