/*
 * Declares string constants that identify card and survey forms, grouped by regions, on top of the
 * codes inherited from BasicKartaCodes. Callers use KartaCodes as a single place to reach both
 * sets.
 */
using BridaZa.Documents.General;

namespace BridaZa.MainContentGov.Badania
{
    /// <summary>
    /// Constants declared in BasicKartaCodes can also be reached through this type, e.g. as
    /// KartaCodes.SomeBaseCode.
    /// </summary>
    public class KartaCodes : BasicKartaCodes
    {
        #region Main codes

        #region Ankiety oceny kompetencji

        /// <summary>
        /// These are const fields, so each value is copied into the code that uses it when that
        /// code is compiled. Changing a value therefore requires rebuilding every assembly that
        /// refers to it.
        /// </summary>
        public const string MEN_I_54_2 = "MEN-I/54/2";
        public const string MEN_I_74 = "MEN-I/74";
        public const string MEiN_I_82 = "MEiN-I/82";

        #endregion

        #region Komisja Okregowa

        /// <summary>
        /// The constant's name and its value differ: KORP_A holds "KP-A". Comparisons must use the
        /// value, not the identifier.
        /// </summary>
        public const string KORP_A = "KP-A";
        public const string KORP_B = "KP-B";
        /// <summary>
        /// The value contains a slash ("KP-PRE/A-G"), so any code that splits codes on "/" would
        /// get two parts.
        /// </summary>
        public const string KORP_PREAG = "KP-PRE/A-G";
        public const string KORP_PREP = "KP-PRE/P";
        public const string KORP_D = "KP-D";
        public const string KORP_P = "KP-P";
        public const string KORP_O = "KP-O";
        public const string KORP_C = "KP-C";
        public const string KORP_PD = "KP-PD";
        public const string KORP_PDNOWY = "KP-PD/Nowy";


        /// <summary>
        /// This value keeps the "KORP-" prefix, unlike the "KP-" values above it.
        /// </summary>
        public const string KORP_PT = "KORP-PT";
        public const string PT_PROGRES = "PT-PROG";
        public const string KOLD_P = "KOLD-P";

        #endregion

        #region Wojewodzka Komisja SF

        public const string KOSF_A = "KOSF-A";
        public const string KOSF_PT = "KOSF-PT";

        #endregion

        #region Komisja DJ

        public const string KODJ_1 = "DJ-1";
        public const string KODJ_21 = "DJ-2.1";
        public const string KODJ_22 = "DJ-2.2";
        public const string KODJ_3 = "DJ-3";
        public const string KODJ_4 = "DJ-4";
        public const string KODJ_5 = "DJ-5";
        public const string KODJ_6 = "DJ-6";
        public const string KODJ_7 = "DJ-7";
        /// <summary>
        /// This is one code whose value contains a semicolon; splitting on ";" would turn it into
        /// "DJ-8.1" and "8.2".
        /// </summary>
        public const string KODJ_8 = "DJ-8.1;8.2";

        #endregion

        #region Komisja Górnicza

        public const string KOGS_AB = "KS-AB";
        public const string KOGS_ABP = "KS-ABP";
        public const string KOGS_P = "KS-P";

        #endregion

        #region Kolegia inżynierów górnictwa

        /// <summary>
        /// In this group and the groups below it, each constant's value is the same text as its
        /// name.
        /// </summary>
        public const string OPOKS = "OPOKS";
        public const string OBPKS = "OBPKS";
        public const string OOUKS = "OOUKS";

        #endregion

        #region OPOW

        public const string OPOIORPP = "OPOIORPP";
        public const string OBPIORPP = "OBPIORPP";
        public const string OOUIORPP = "OOUIORPP";

        #endregion

        #region OPOIN

        public const string OPOIN = "OPOIN";
        public const string OBPIN = "OBPIN";
        public const string OOUIN = "OOUIN";

        #endregion

        #region OPSIE

        public const string OPOZRW = "OPOZRW";
        public const string OBPZRW = "OBPZRW";
        public const string OOUZRW = "OOUZRW";

        #endregion

        #region OPWWFD

        public const string OPOWWRD = "OPOWWRD";
        public const string OBPWWRD = "OBPWWRD";

        #endregion


        #endregion
    }
}
