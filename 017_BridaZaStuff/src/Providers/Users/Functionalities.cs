/*
 * Permission numbers that IBridaZaPrincipal.AllowedTo checks. Each block starts from a
 * FunctionalitiesGroup base, its members count up from an explicit start, and the later alias
 * names reuse those numbers. Because an implicit member takes the previous value plus one,
 * inserting or reordering a member inside a block shifts every stored number after it.
 */
namespace BridaZa.Stuff.Providers.Users
{
    public enum Functionalities
    {
        /// <summary>
        /// Zero, the default of any unset Functionalities field or variable.
        /// </summary>
        None = 0,

        /// <summary>
        /// BooksView and Dictionaries use small fixed numbers outside any group block.
        /// </summary>
        BooksView = 1,
        Dictionaries = 2,

        /// <summary>
        /// 100 + 1 = 101; DocumentCreate to DocumentHistory follow as 102 to 107.
        /// </summary>
        DocumentShowList = (int)FunctionalitiesGroup.Document + 1,
        DocumentCreate,
        DocumentEdit,
        DocumentView,
        DocumentDelete,
        DocumentBlock,
        DocumentHistory,
 
        /// <summary>
        /// 200 + 1 = 201, then 202 to 205 through UserChangeActive.
        /// </summary>
        UserListUsersView = (int)FunctionalitiesGroup.User + 1,
        UserListUsersEdit,
        UserListHistoryView,
        UserChangePermission,
        UserChangeActive,
        /// <summary>
        /// Jumps to 210, so UserListShowAllUsers is 211 and UsersTemplatesSetting_DoctorWizard is
        /// 212.
        /// </summary>
        UserEmployeeTeamManage = (int)FunctionalitiesGroup.User + 10,
        UserListShowAllUsers,
        UsersTemplatesSetting_DoctorWizard,

        /// <summary>
        /// Runs 401 to 405; SystemLicenceView restarts at 407, leaving 406 unassigned, and the rest
        /// run 408 to 413.
        /// </summary>
        SystemSettingEdit = (int)FunctionalitiesGroup.Settings + 1,
        SystemBackUpSetting,
        SystemDBSetting,
        SystemTherapyListView,
        SystemTherapyListEdit,
        SystemLicenceView = (int)FunctionalitiesGroup.Settings + 7,
        SystemLicenceEdit,
        SystemNotificationRemove,
        SystemDataBaseUpdate,
        SystemPermisionModyfy,
        SystemOrganizationUnit,
        SystemRelationManager,

        /// <summary>
        /// Runs 601 to 604 through PatientDelete.
        /// </summary>
        PatientCreate = (int)FunctionalitiesGroup.Patient + 1,
        PatientEdit,
        PatientPreview,
        PatientDelete,
        PatientsGroupCreate = (int)FunctionalitiesGroup.Patient + 10,
        /// <summary>
        /// Set back to 605 after PatientsGroupCreate's 610; without this explicit value the next
        /// three would become 611 to 613. As written it gives 605, then 606, then
        /// PatientChangeActive at 607.
        /// </summary>
        PatientIsVisibleWithoutGroup = (int)FunctionalitiesGroup.Patient + 5,
        PatientIsVisibleForAllEmployess,
        PatientChangeActive,

        /// <summary>
        /// Print equals the group base itself, 800 + 0, unlike the other blocks, which start at
        /// base + 1.
        /// </summary>
        Print = (int)FunctionalitiesGroup.Print + 0,

        // Other names the callers use for the same permissions (the stored numbers stay those above).
        UserListActivitiesView = UserListHistoryView,
        /// <summary>
        /// An alias shares its target's number, so Enum.ToString or Enum.GetName on such a value
        /// can return any of its names; compare values rather than names.
        /// </summary>
        PersonelHistoryShow = UserListHistoryView,
        SeeEmployeeList = UserListUsersView,
        ShowHiddenEmployee = UserListShowAllUsers,
        Administration_ShowAllUsersFromAllUnits = UserListShowAllUsers,
        ManageTeamOfModuleCooperation = UserEmployeeTeamManage,
        Employee_TeamManager = UserEmployeeTeamManage,
        EditDictionaries = Dictionaries,
        ListOfDocument_Show = DocumentShowList,
        CreateDocuments = DocumentCreate,
        INTRODUCING = DocumentCreate,
        PATIENTS_CREATE_NEW_STUDY = DocumentCreate,
        EditDocument = DocumentEdit,
        ListOfDocument_EditDocument = DocumentEdit,
        MODIFY = DocumentEdit,
        DisplayDocument = DocumentView,
        SYSMODUL_BADANIA_ZMIENPROGRAM = SystemTherapyListEdit,
        DB_Backup = SystemBackUpSetting,
        rLicenses = SystemLicenceView,
        DanePodstawoweUstawienia = SystemOrganizationUnit,
        Create = PatientCreate,
        DodawaniePacjenta = PatientCreate,
        PATIENTS_NAVIGATION_SHOW_ADD = PatientCreate,
        PATIENTS_NAVIGATION_SHOW_EDIT = PatientEdit,
        Preview = PatientPreview,
        PodgladPacjenta = PatientPreview,
        PATIENTS_NAVIGATION_SHOW_LOOK = PatientPreview,
        Delete = PatientDelete,
        UsuwaniePacjenta = PatientDelete,
        PATIENT_CAN_DELETE_PATIENTS = PatientDelete,
        CreateGroup = PatientsGroupCreate,
        PATIENTS_GROUP_NAVIGATION_SHOW_ADD = PatientsGroupCreate,
        ShowWithoutGroup = PatientIsVisibleWithoutGroup,
        Show = PatientIsVisibleForAllEmployess,
        PATIENT_CAN_EDIT_ALL_PATIENTS = PatientIsVisibleForAllEmployess,
        Active = PatientChangeActive,
        KartyPoufneBlokada = PatientChangeActive, // uprawnienie 607
        Groups_And_Teams_Profile_Add_Edit = PatientsGroupCreate,
        Functionality8 = UserListUsersView,
        Functionality9 = UserListUsersEdit,
        DeleteEmployee = UserListUsersEdit,
        Functionality16 = UserEmployeeTeamManage,
        Bookmarks_Events_ViewInRead = UserListHistoryView,
        ListOfDocument_OpenActivity = DocumentHistory,
        ShowActivityOfDocument = DocumentHistory,
        DeleteDocument = DocumentDelete,
        CanUnprotectOrProtectDocument = DocumentBlock,
        ADD_PATH_SCHEDULE = DocumentCreate,
        OPEN_SCHEDULE = DocumentView,
        TherapyProgramModify = DocumentEdit,
        BACK_STAWIENIA = SystemDBSetting,
        DB_BackupConfig = SystemDBSetting,
        ADD_LicensesOrder = SystemLicenceEdit,
        PermissionToLicenseOrder = SystemLicenceEdit,

        // Permissions the callers ask for that nothing above holds.
        DocumentShowInactive = (int)FunctionalitiesGroup.Document + 8,
        /// <summary>
        /// These three aliases resolve to DocumentShowInactive, 100 + 8 = 108, the number after
        /// DocumentHistory's 107.
        /// </summary>
        ListShowingInactiveStudies = DocumentShowInactive,
        DisplayInactiveStudies = DocumentShowInactive,
        Can_see_deleted_documents = DocumentShowInactive,
        /// <summary>
        /// 200 + 13 = 213, the number after UsersTemplatesSetting_DoctorWizard's 212.
        /// </summary>
        WybraneWidokiEdycja = (int)FunctionalitiesGroup.User + 13,
        /// <summary>
        /// 400 + 14 = 414, the number after SystemRelationManager's 413.
        /// </summary>
        LicenceNumberUsingLast = (int)FunctionalitiesGroup.Settings + 14,
        // The members of a ruling's team are the users who may edit documents.
        CzlonkowieZespoluOrzeczeniaOpinii = DocumentEdit,
    }

    /// <summary>
    /// Internal by default, yet usable in the public enum's initializers, because those are
    /// constant expressions evaluated at compile time.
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
