namespace CSharpClasses.BRIRERIX
{
	/// <summary>
	/// Result codes exchanged with the activation module; the startup messages show them prefixed
	/// with A or AA.
	/// </summary>
	class BrirerixErrorCodes
	{
		//kody zwracane przez moduł do aplikacji
		public const int ERRVAL_NO_ERROR = 0;

		/// <summary>
		/// Codes start at 1000 so zero can mean success.
		/// </summary>
		public const int ERRVAL_INTERNAL_ERROR = 1000;       // błąd wewnętrzny modułu aktywacyjnego (dopisane aby odróżnić od AA1000)
		public const int ERRVAL_BAD_PARAMS = 1001;           // nieprawidłowy parametr
		public const int ERRVAL_LOAD_OPT_FAULT = 1002;       // błąd odczytu pliku wartości opcji
		public const int ERRVAL_READ_FAULT = 1003;           // błąd odczytu pliku danych
		public const int ERRVAL_WRITE_FAULT = 1004;          // błąd zapisu pliku danych
		public const int ERRVAL_VALUE_NOT_FOUND = 1005;      // nie znaleziona określonej wartości w pliku opcji
		public const int ERRVAL_ACTIVATION_TIMEUP = 1006;    // upłynął czas działania aplikacji (wymagane ponowne jej aktywowanie)
		public const int ERRVAL_ILLEGAL_TIME_MODIFY = 1007;  // wykryto ręczną zmianę czasu (zegara)

		public const int ERRVAL_INCORRECT_CODE = 1008;  // błędny kod ActPack
		public const int ERRVAL_HARDWARECODE_DIFF = 1009;  // nieprawidłowy kod sprzętowy komputera
		public const int ERRVAL_INVALID_DATA = 1012;        // błędne dane odczytane z pliku opcji lub rejestru

		public const int ERRVAL_REG_INVALID_DATA = 1013;  // błędne parametry rejestru
		public const int ERRVAL_REG_RW_FAULT = 1014;  // błąd odczytu/zapisu do rejestru

		/// <summary>
		/// Not-activated state as returned by the module.
		/// </summary>
		public const int ERRVAL_ACTIVATION_FAULT = 1015;	// niezaaktywowana aplikacja

		public const int ERRVAL_CODE_EXPIRED = 1016;		// kod aktywacji na produkcję nieprawidłowy bo program nigdy nie aktywowany aby móc użyć tego kodu
		public const int ERRVAL_SECRETREG_WRITE_FAULT = 1017;	// błąd zapisu do rejestru lub wykonywania aplikacji BRIRERIX

		/// <summary>
		/// 1018 and 1019 are not defined; gaps between groups keep the values distinct.
		/// </summary>
		public const int ERRVAL_VERIFY_TIMEUP = 1020;	// timeout podczas oczekiwania na zakończenie się weryfikacji
		/// <summary>
		/// This is the one code that makes CheckCommanLine show an error and stop the application.
		/// </summary>
		public const int ERRVAL_RUN_ERROR = 1021;	// błąd uruchomienia pliku brirerix.exe
		public const int ERRVAL_RETURNED_INVALID_DATA = 1022;
		public const int ERRVAL_BRIRERIX_RETURNED_ERROR = 1023; // moduł aktywacyjny (brirerix.exe) zwrócił błąd aktywacji

		//kody aktywacji KS
		public const int ERRVAL_BAD_KS = 1030;   // uzyskany kod aktywacji na produkcję jest nieprawidłowy (KS rozpoczyna się inną literą niż D, F, G, M lub P)
		/// <summary>
		/// KS, KP, KA and KD name kinds of activation key as they stand; each code signals a key
		/// whose first letter does not match the expected kind.
		/// </summary>
		public const int ERRVAL_BAD_KP = 1031;   // uzyskany kod aktywacji na próbę jest nieprawidłowy (KS rozpoczyna się inną literą niż K)
		public const int ERRVAL_BAD_KA = 1032;   // uzyskany kod aktywacji na moduł jest nieprawidłowy (KS rozpoczyna się inną literą niż A)
		public const int ERRVAL_BAD_KD = 1033;   // uzyskany kod aktywacji na moduł jest nieprawidłowy (KS rozpoczyna się inną literą niż D)
		public const int ERRVAL_KS_UNRECOGNISED = 1034; // nieznane zachowanie klucza aktywacji

		public const int ERRVAL_REG_WRITE_GUID = 1040;		// bląd zapisu GUID do rejestru systemowego
		public const int ERRVAL_REG_READ_APP_REG_NAME = 1041;	//  bląd odczytu lub zapisu klucza rejestru z nazwą rejestru aplikacji
		public const int ERRVAL_REG_READ_APP_NAME = 1042;	// bląd odczytu klucza rejestru z nazwą aplikacji
		public const int ERRVAL_REG_READ_APP_PATH = 1043;	// bląd odczytu klucza rejestru ze ścieżką do folderu programu
		public const int ERRVAL_REG_APP_EXE_NOT_FOUND = 1044;	//nieprawidłowa ścieżka odczytana z rejestrów systemowych
		public const int ERRVAL_REG_APP_EXE_VER = 1045;        // nieprawidłowa wersja pliku exe

		/// <summary>
		/// Codes from 1050 up cover the communication channel with the activation executable.
		/// </summary>
		public const int ERRVAL_INT_OPEN = 1050;              // nie udało się otworzyć pliku aplikacji
		public const int ERRVAL_INT_SENDRECEIVE = 1051;       // nie udało się wysłać lub odebrać danych z BRIRERIX
		public const int ERRVAL_BRIRERIX_LOCKED = 1052;          // Inna instancja BRIRERIX zablokowała dostęp do komunikacji
		public const int ERRVAL_BRIRERIX_VER_ERR = 1053;			// Niezgodność wersji  DLL i EXE
		/// <summary>
		/// Kept separate from 1015 because the module did not open its older window in this case.
		/// </summary>
		public const int ERRVAL_INT_ACTIVATION_FAULT = 1054;  // Niezaaktywowana aplikacja -obsłużony osobno ponieważ moduł nie uruchamiał wtedy starszego okienka.
		public const int ERRVAL_INT_SCRIPT_ERROR = 1055;       // skrypt uruchomiony przez moduł aktywacyjny zwrócił błąd
	}
}
