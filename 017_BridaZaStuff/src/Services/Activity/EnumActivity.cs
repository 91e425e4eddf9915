namespace BridaZa.Stuff.Services.Activity
{
    /// <remarks>
    /// Działa na:
    /// <see cref="IActivity"/> -> <see cref="DalbeBex.Database.Schemas.Custom.ISystemActivity"/> -> [dbo].[SystemActivity]
    /// </remarks>
    public enum EnumActivity
    {
        #region ====== Multi ======

        /// <summary>
        /// Values are stored in the activity table, so they must not change; each code's hundreds
        /// digit matches its ActivityGroup.
        /// </summary>
        Unknown = 0,
        UserLogged = 1,  // Logowanie
        UserLoggedOut = 2,  // Wylogowanie
        UserSessionBroken = 3, // Wylogowanie z powodu przerywania sesji

        #endregion
        #region ====== User ======

        /// <summary>
        /// In the User range, 104 to 153 is left unused and codes resume at 154.
        /// </summary>
        UserCreated = 101, // Utworzenie nowego użytkownika 
        UserOpenInPreviewMode = 102, // Udostępnienie Użytkownika
        UserOpenInEditMode = 103, // Modyfikacja Użytkownika 
        UserSave = 104, // Zapisanie użytkownika 
        UserDelete = 105, // Skasowanie Użytkownika
        UserPasswordChanged = 154, // Zmiana hasła użytkownika
        /// <summary>
        /// StudyListOpen sits in the User range at 155, not in the Study range.
        /// </summary>
        StudyListOpen = 155,
        UserPasswordRemember = 156,
        UserPasswordUnremember = 157,
        UserPasswordChangedPeriodical = 158,
        #endregion
        #region ====== Patient ======

        PatientCreate = 201, // Patient:Create
        PatientOpenInPreviewMode = 202, // Patient:OpenInPreviewMode
        PatientOpenInEditMode = 203, // Patient:OpenInEditMode
        PatientSave = 204, // Patient:Save
        PatientDeleted = 205, // Patient:Deleted
        /// <summary>
        /// 210 is listed before 209; the values, not the listing order, are what get stored.
        /// </summary>
        PatientUndeleted = 210, // Patient:Undeleted
        PatientShowList = 209,

        #endregion
        #region ====== Study ======

        StudyCreated = 301, // Badanie:Create
        StudyOpenInPreviewMode = 302, // Badanie:OpenInPreviewMode 
        StudyOpenInEditMode = 303, // Badanie:OpenInEditMode
        StudySave = 304, // Badanie:Save
        /// <summary>
        /// AutoSave is 306 and Deleted 305, so listing order differs from value order.
        /// </summary>
        StudyAutoSave = 306, // Badanie:AutoSave
        StudyDeleted = 305, // Badanie:Deleted
        StudyPrint = 307, // Wydruk badania
        StudyExport = 308, // Eksport do pliku                                                       

        /// <summary>
        /// Protection events start at 351, leaving 309 to 350 unused.
        /// </summary>
        StudyProtected = 351,   // Zabezpieczenie badania
        StudyUnProtected = 352,   // Odzabezpieczenie badania
        StudyAgeChange = 353,   // Zmiana wieku, w którym wykonano badanie
        StudyPathChange = 354,   // Zmiana drogi badania
        #endregion
        #region ====== SettingActivity ======

        SettingRememberPasswordChange = 501,
        SettingChangeValue = 502,
        #endregion
        #region ====== Document ======

        /// <summary>
        /// The last digit follows ActivityTypeAction: 601 Create, 604 Save, 605 Delete, 606
        /// AutoSave and 607 Print.
        /// </summary>
        DocumentCreate = 601, // Utworzenie dokumentu 
        DocumentOpenInPreviewMode = 602, // Udostępnienie dokumentu
        DocumentOpenInEditMode = 603, // Modyfikacja dokumentu  
        DocumentSave = 604, // Zapisanie dokumentu
        DocumentDeleted = 605, // Skasowanie dokumentu
        DocumentAutoSave = 606, // Automatyczny zapis dokumentu
        DocumentPrint = 607, // Wydruk dokumentu
        DocumentExport = 608, // Eksport do pliku

        #endregion
        #region ====== System ======
        /// <summary>
        /// The System group starts at 2000, and this code is 2005.
        /// </summary>
        SystemRepairDataBase = 2005,

        #endregion
        #region ====== Other names ======

        // Activities the callers log or look up under other names: the same stored codes as above,
        // and new codes where nothing above is meant.
        Logged = UserLogged,
        LoggedOut = UserLoggedOut,
        SessionBrokken = UserSessionBroken,
        REGISTER_USER = UserCreated,
        EDIT_USER = UserOpenInEditMode,
        UserModify = UserOpenInEditMode,
        UzytkownicyModyfikacjaDanych = UserOpenInEditMode,
        PasswordChanged = UserPasswordChanged,
        CHANGE_USER_PASS = UserPasswordChanged,
        CHANGE_USER_PASS_SETTINGS = 159,
        DEFINE_REMEMBER_USER = UserPasswordRemember,
        CLEAN_REMEMBER_USER_ON_OTHER_COMPUTER = UserPasswordUnremember,
        ShowStudyListPatient = StudyListOpen,
        OpenEmployeeStudiesList = StudyListOpen,
        OpenPatientStudyGroup = 211,
        EntryToEmployeeTeam = 212,
        OpenStudyEdit = StudyOpenInEditMode,
        OpenListOfDocuments = 609,
        ADD_DOCUMENT_NOTE = DocumentCreate,
        CreateDocumentByUser = DocumentCreate,
        OpenDocumentNoteEdit = DocumentOpenInEditMode,
        ViewDocument = DocumentOpenInPreviewMode,
        MODIFY_DOCUMENT_NOTE = DocumentSave,
        UpdateDocumentByUser = DocumentSave,
        PrintDocument = DocumentPrint,
        ReviewDocument = 610,
        AcceptDocument = 611,

        #endregion
    }
}
