using Microsoft.Win32;
namespace CSharpClasses.BRIRERIX
{
    /// <summary>
    /// Definicje stałych używanych w pracy z systemem aktywacji.
    /// </summary>
    internal class StaleBRIRERIX
    {
        /// <summary>
        /// These readonly fields are set only by the constructor. The const members below are
        /// shared by all instances.
        /// </summary>
        public readonly uint APP_IDENTPROD;                                     // fizyczny identyfikator programu, tożsamy z Pole szczególne 14 tablicy wyświetlanej komendą gmp brirerix.exe /l
        public readonly string APP_KOD3N3W;                                     // kod 3-w-1, tożsamy z Xx 'Kod produktu' tablicy wyświetlanej komendą gmp brirerix.exe /l
        public readonly string APP_KODPROD;                                     // kod produktu, 5 pierwszych znaków z APP_KOD3N3W
        public readonly string APP_REGKEY;                                      // klucz w rejestrze _LOCAL_MACHINE (bez jego końcowej ścieżki) dla tej aplikacji

        /// <summary>
        /// This is compared with the V version from the module's answer. The default of 1 for a
        /// missing V never reaches it.
        /// </summary>
        public const int APP_MAPP_MIN_VERSION = 3;                              // Minimalna wersja wymagana przez aplikację

        // Istotne dla programu
        public const RegistryHive EAK_REGROOT = RegistryHive.LocalMachine;      // klucz w rejestrze zawsze LOCAL_MACHINE, niezależnie od tego, gdzie zainstalowana aplikacja
        public const RegistryHive APP_REGROOT = RegistryHive.LocalMachine;      // klucz w rejestrze głównej gałęzi (%) dla aplikacji (np. HKEY_)

        public const string EAK_SOLVENO_REGKEY = "SOFTWARE\\SolveNo";           // klucz w rejestrze dla komunikacji między programami i modułem aktywacyjnym

        public const string APP_SOLVENO_REGKEY = "SOFTWARE\\SolveNo";           // klucz w rejestrze dla aplikacji

        public const string APP_REGVAL_APPNAME = "AppName";                     // klucz w rejestrze dla APP_SOLVENO_REGKEY mówiący o nazwie aplikacji
        public const string APP_REGVAL_APPPATH = "AppPath";                     // klucz w rejestrze dla APP_SOLVENO_REGKEY mówiący o ścieżce do programu
        public const string APP_REGVAL_EAKPATH = "aktykpath";                   // klucz w rejestrze dla APP_SOLVENO_REGKEY mówiący o ścieżce do brirerix.exe (nieużywany w EAK86/EAK64)
        public const string APP_REGVAL_RUNDATA = "AppErd";                      // pole w rejestrze w APP_SOLVENO_REGKEY używany przez aplikację do komunikacji z modułem aktywacyjnym (nieużywany w EAK86/EAK64)
        public const string APP_REGVAL_RUNDATA_FDATA = "www.solveno.pl";        // wartość pola w rejestrze w _APPREGVAL_RUNDATA ustawiana przed wywołaniem modułu aktywacyjnego (nieużywany w EAK86/EAK64)
        public const string APP_REGVAL_AKTYKOPT = "AppErdOpt";                  // klucz w rejestrze dla APP_SOLVENO_REGKEY mówiący o opcjach uruchomienia EAK, m.in. czy po aktywacji aplikacja ma zostać uruchomiona

        // Mogą być istotne dla programu
        public const string EAK_REGKEY = "SOFTWARE\\SolveNo\\brirerix";              // klucz w rejestrze dla brirerix.exe informacujący o nim samym
        public const string EAK_REGKEY_PROGS = "SOFTWARE\\SolveNo\\brirerix\\progs"; // klucz w rejestrze dla brirerix.exe informacujący o tym, gdzie szukać aplikacji mającej problemy z aktywacją itp
        public const string EAK_REGKEY_DATAS = "SOFTWARE\\SolveNo\\brirerix\\datas"; // klucz w rejestrze dla brirerix.exe informacujący o tym, w którym folderze są dane jakich aplikacji
        public const string EAK_REGVAL_EAKPATH = "aktykpath";                     // pole w rejestrze dla ścieżki dla moduły aktywacyjnego
        public const string EAK_REGVAL_EAKVER = "aktykver";                       // pole w rejestrze wersja EAK, niestosowane
        public const string EAK_REGVAL_EAKGUID = "aktykgd";                       // pole w rejestrze - guid dwóch funkcji, EAK i MAPP, zakładany na potrzeby EAK64
        public const string EAK_EXENAME = "brirerix.exe";                            // nazwa dla systemowego programu brirerix.exe

        public const string EAKCOMM_APP_CL_PARAM = "/at=";                       // parametr wywołania aplikacji dostający w drugiej linii odpowiedź z EAK (uwaga! ten ciąg znaków jest też używany po stronie modułu aktywacyjnego, czyli brirerix.exe)
        /// <summary>
        /// RunActivation and LoadActivationState do not use this value. DecodeCLAppTask uses it to
        /// decode the /at= payload.
        /// </summary>
        public const uint EAKCOMM_APP_CL_PARAM_XORAA = 43794;                    // liczba 'losowa' używana w działaniach XOR przy nakładaniu szyfrowania
        public const byte EAKCOMM_APP_ANSWT_IDENTPROD = 5;                      // identyfikator typu danych, w zasadzie używany po stronie brirerix.exe, jego wartość jest obecna po obu stronach
        public const byte EAKCOMM_APP_ANSW_OK = 1;                              // pomyślny sygnał powrotny
        public const byte EAKCOMM_APP_ANSW_FAULT = 0;                           // niepomyślny sygnał powrotny

        public const string EAKCOMM_APP_CL_AKT = "/aa";                          // dodatkowy trigger do wywołania programu, niekoniecznie mieliśmy z niego korzystać
        public const string EAKCOMM_APP_CL_EAKRUN = "/ar";
        public const string EAKCOMM_APP_CL_EAKRUN_AR = "/ar=";

        public const string EAKCOMM_EAK_CL_PARAM_AKT = "/ea=";                   // dodatkowy parametr wywołania aktywacji, całkowicie nieuywany w komunikacji z aplikacją
        public const string EAKCOMM_EAK_CL_PARAM_RUN = "/er=";                   // parametr wywołania modułu aktywacyjnego po komendzie gmp CSharpClasses.BRIRERIX.exe lub po przekazaniu linii komend z aplikacji
        /// <summary>
        /// Every /er= payload built by RunActivation and LoadActivationState is encoded with this
        /// value.
        /// </summary>
        public const uint EAKCOMM_EAK_CL_PARAM_RUNA_XORAA = 44051;                // liczba 'losowa' używana w działaniach XOR przy nakłądaniu szyfrowania parametru /er
        public const string EAKCOMM_EAK_CL_PARAM_VER = "/ev";                    // parametr służący do weryfikacji wersji omawianego modułu aktywacyjnego

        public const int EAKCOMM_APP_ANSWT_VER = 1;                              // identyfikator typu danych zwracanego przez moduł aktywacyjny - wersja EAKComm

        // Komunikaty błędów
        public const string ERRTXT_BRIRERIX_OPEN_ERROR = "Wystąpił błąd podczas uruchamiania modułu aktywacyjnego!\n\nPrzyczyną może być źle zainstalowana aplikacja.\nSpróbuj zainstalować ponownie aplikację.\n\nJeśli problem nadal występuje, skontaktuj się z firmą Solveno.";
        public const string ERRTXT_BAD_MAPP_VERSION = "Nieprawidłowa wersja modułu aktywacyjnego!\n\nPobierz uaktualnienie z naszej strony\nwww.solveno.pl -> Aktywacja -> Uaktualnienia";

        //------

        /// <summary>
        /// Obiekt zawierający niezbędne dane o aplikacji by móc obsługującej system aktywacji
        /// </summary>
        /// <param name="kod3n3w">6-znakowy krótki wykrótki kod programu</param>
        /// <param name="identProd">Fizyczny identyfikator aplikacji zabezpieczonej systemem aktywacji</param>
        /// <param name="regKey">Klucz w rejestrze _LOCAL_MACHINE</param>
        public StaleBRIRERIX(string kod3n3w, uint identProd, string regKey)
        {
            // No length check is done here. A kod3n3w shorter than 5 characters throws from
            // Substring, and null throws NullReferenceException.
            APP_IDENTPROD = identProd;
            APP_KOD3N3W = kod3n3w;
            APP_KODPROD = kod3n3w.Substring(0, 5);
            APP_REGKEY = regKey;
        }

        public string BRIRERIX_APP_MUTEX
        {
            // The mutex name depends only on the 5-character product code, for example
            // "AppBRIRERIX-" followed by those 5 characters.
            get { return "AppBRIRERIX-" + APP_KODPROD; }
        }

    }
}
