namespace BridaZa.Authentication.Principal
{
    /// <summary>
    /// Permission codes; each code lies in the hundred block of its group in FunctionalitiesGroup,
    /// e.g. 103 / 100 gives Document (100) and 602 / 100 gives Patient (600).
    /// </summary>
    public enum Functionalities : int
    {
        #region * BooksView - 1

        // ....... BooksView   1
        // ................... 2  Dictionaries
        BooksView = 1,
        /// <summary>
        /// Dictionaries (2) and BooksView (1) fall below 100, so they map to no group in
        /// FunctionalitiesGroup.
        /// </summary>
        Dictionaries = 2,

        #endregion

        #region * Document - 100

        // 100 ............. 100  Działania Leczniczne
        // . 101 ........... 101  Działania Leczniczne - Wyświetlanie Listy Działań Leczniczych
        // . 102 ........... 102  Działania Leczniczne - Tworzenie nowej Karty Działania Leczniczego (Passport-MedicalActivieties)
        // . 103 ........... 103  Działania Leczniczne - Edycja Karty Działania Leczniczego (Passport-MedicalActivieties)
        // . 104 ........... 104  Działania Leczniczne - Wyświetlanie Karty Działania Leczniczego (Passport-MedicalActivieties)
        // . 105 ........... 105  Działania Leczniczne - Usuwanie Karty Działania Leczniczego (Passport-MedicalActivieties)
        // . 106 ........... 106  Działania Leczniczne - Blokada - Otwarcie edycji w innym wątku
        // . 107 ........... 107  Działania Leczniczne - Historia - Historia zmian Karty Działania Leczniczego 

        DocumentShowList = 101,
        /// <summary>
        /// The block starts at 101 because 100 itself is the Document group code.
        /// </summary>
        DocumentCreate = 102,
        DocumentEdit = 103,
        DocumentView = 104,
        DocumentDelete = 105,
        DocumentBlock = 106,
        DocumentHistory = 107,

        #endregion

        #region * User - 200

        // 200 ............. 200  Użytkownicy
        // . 201 ........... 201  Użytkownicy - Zakładka Użytkownicy - Wyświettlanie listy użytkowników
        // . 202 ........... 202  Użytkownicy - Zakładka Użytkownicy - Edycja użytkownika
        //                  203  Użytkownicy - Zakładka Aktywności - Zakładka Aktywności - Wyświettlanie listy aktywności
        //                  204  Użytkownicy - Edycja uprawnień Użytkownika 

        UserListUsersView = 201,        
        UserListUsersEdit = 202,
        UserListActivitiesView = 203,
        UserChangePermission = 204,

        #endregion

        #region * Settings - 400

        // 400 ............. 400  Ustawienia
        // . 401 ........... 401  Ustawienia - Zakładka Główna - Edytowanie
        // . 402 ........... 402  Ustawienia - Zakładka Backup - Zakładka Settingi - Inicjacja utworzenia kopii zapasowej
        // . 403 ........... 403  Ustawienia - Zakładka Baza danych - Inicjacja aktualizowania bazy danych                           
        // . 404 ........... 404  Ustawienia - Zakładka Działania Lecznicze - Zakładka Działań Terapeutycznych - Zakładka Działań Terapeutycznych - Wyświetlenie listy bloków Działań Terapeutycznych
        // . 405 ........... 405  Ustawienia - Zakładka Działania Lecznicze - Zakładka Działań Terapeutycznych - Zakładka Działań Terapeutycznych - Edytowanie bloków Działań Terapeutycznych
        //                  407  Ustawienia - Zakładka Licencja - Wyświetlanie licencji
        // . 408 ........... 408  Ustawienia - Zakładka Licencja - Edytowanie licencji
        // . 409 ........... 409  Ustawienia - Zakładka Licencja - Wyświetlanie licencji - Usunięcie powiadomienia
        // . 410............ 410  Ustawienia - Zakładka Baza danych - Aktualizacja bazy danych
        // . 411 ........... 411  Ustawienia - Zakładka Informacje - Zmiana uprawnień Użytkownika
                                    
        SystemSettingEdit = 401,
        SystemBackUpSetting = 402,
        SystemDBSetting = 403,

        SystemTherapyListView = 404,
        SystemTherapyListEdit = 405,

        /// <summary>
        /// 406 is skipped: the Settings list has no entry between 405 and 407.
        /// </summary>
        SystemLicenceView = 407,
        SystemLicenceEdit = 408,
        SystemNotificationRemove = 409,

        SystemDataBaseUpdate = 410,
        /// <summary>
        /// Listed under Settings (4xx) although UserChangePermission (204) in the User block also
        /// covers permission changes.
        /// </summary>
        SystemPermisionModyfy = 411,

        #endregion

        #region * Patient - 600

        // 600 ............. 600  Pacjenci
        // . 601 ........... 601  Pacjenci - Tworzenie Nowego Pacjenta
        // . 602 ........... 602  Pacjenci - Edycja Bieżącego Pacjenta
        // . 603 ........... 603  Pacjenci - Wyświetlanie Informacji o Pacjencie
        // . 604 ........... 604  Pacjenci - Usuwanie Pacjenta

        PatientCreate = 601,
        /// <summary>
        /// Explicit numbers keep the codes fixed, so reordering members does not shift values;
        /// changing a number changes which permission it stands for.
        /// </summary>
        PatientEdit = 602,
        PatientPreview = 603,
        PatientDelete = 604,

        #endregion

        #region * Print - 800

        // 800 ............. 800  Wydruki

        Print = 800

        #endregion

    }
}
