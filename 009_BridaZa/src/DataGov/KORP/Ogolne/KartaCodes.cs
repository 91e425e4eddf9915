/*
 * String codes used as identifiers for page elements such as separator, button, materials,
 * patient, approval and generate, and for card forms; Karta_Wywiad is the code the interview card
 * passes to its base class. Being const, each value is copied into callers at build time, so a
 * change needs callers in other assemblies rebuilt.
 */
namespace BridaZa.DataGov.KORP.Ogolne
{
    public class KartaCodes
    {
        public const string Separator = "Separator";
        public const string Przycisk = "Przycisk";
        public const string Materialy = "Materialy";
        public const string Pacjent = "Patient";
        public const string Karta_Wywiad = "KP-W";
        public const string Zatwierdzanie = "Zatwierdz";
        public const string Karta_Generuj = "Generuj";

        public const string KORP_A = "KP-A";
        public const string KORP_B = "KP-B"; 
        public const string KORP_PREAG = "KP-PRE/A-G"; 
        public const string KORP_PREP = "KP-PRE/P"; 
        public const string KORP_CNOWY = "KP-C/Nowy"; 
        public const string KORP_D = "KP-D"; 
        public const string KORP_P = "KP-P"; 
        public const string KORP_O = "KP-O"; 
        public const string KORP_C = "KP-C"; 
        public const string KORP_PD = "KP-PD";
        public const string KORP_PDNOWY = "KP-PD/Nowy"; 
        public const string KOZE_OW = "KZ-OW";
        public const string KOZE_OS = "KZ-OS"; 
        public const string KOZE_P = "KZ-P";
        public const string KOSF_A = "KOSF-A"; 
        public const string KOSF_PT = "KOSF-PT"; 
        public const string KODJ_1 = "DJ-1";
        public const string KODJ_21 = "DJ-2.1"; 
        public const string KODJ_22 = "DJ-2.2"; 
        public const string KODJ_3 = "DJ-3"; 
        public const string KODJ_4 = "DJ-4"; 
        public const string KODJ_5 = "DJ-5";
        public const string KODJ_6 = "DJ-6"; 
        public const string KODJ_7 = "DJ-7"; 
        /// <summary>
        /// One code string that contains a semicolon, not two separate codes.
        /// </summary>
        public const string KODJ_8 = "DJ-8.1;8.2"; 
    }
}
