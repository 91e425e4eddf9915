using DalbeBex.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Converters
{
    /// <summary>
    /// Klasa konwertera typu względem PoziomWiekowyKOZE KOZE
    /// </summary>
    /// <example>
    /// Obsługiwane typy:
    /// * Szkolny
    /// * Przedszkolny
    /// * Poniemowlęcy
    /// * Niemowlęcy 
    /// </example>
    class PoziomWiekowyKOZE : IValueConverter
    {
        /// <summary>
        /// These titles use non-breaking spaces so the age range does not wrap mid-phrase. They are
        /// static but not const, so GetAllDocTypes never lists them.
        /// </summary>
        public static string OW_WIEK_PRZEDSZKOLNY = "wiek przedszkolny i szkolny (od\u00A03.\u00A0do\u00A0końca\u00A015.\u00A0roku\u00A0życia)";
        public static string OW_WIEK_PONIEMOWLĘCY = "wiek poniemowlęcy (od\u00A01.\u00A0do\u00A0końca\u00A02.\u00A0roku\u00A0życia)";
        public static string OW_WIEK_NIEMOWLĘCY = "wiek niemowlęcy (od\u00A01.\u00A0do\u00A0końca\u00A011.\u00A0miesiąca\u00A0życia)";

        /// <summary>
        /// Dla okresu szkolnego w przedziale od 10. roku życia.
        /// </summary>
        public const string Szkolny = "szkolny";
        /// <summary>
        /// Dla okresu przedszkolnego i wczesnoszkolnego w przedziale 3.-9. roku życia.
        /// </summary>
        public const string Przedszkolny = "przedszkolny";
        /// <summary>
        /// Dla okresu poniemowlęcego w przedziale 1.-2. roku życia.
        /// </summary>
        public const string PoNiemowle = "poniemowlęcy";
        /// <summary>
        /// Dla okresu niemowlęcego w przedziale do 11. miesiąca życia.
        /// </summary>
        public const string Niemowle = "niemowlęcy";

        /// <summary>
        /// Konwerter wartości poziomu wiekowego ANKIETY KOZE
        /// </summary>
        /// <param name="value">Wartość "bez opisu".</param>
        /// <param name="targetType">Typ</param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Wartość dla przełącznika KOZE</returns>
        public object Convert(object value, Type targetType = null, object parameter = null, CultureInfo culture = null)
        {
            // Only the four const fields count, and matching is by field name, ignoring case.
            // For example, "Szkolny" returns "szkolny".
            var allNames = GetAllDocTypes();

            if (value == null)
            {
                return "";
            }

            foreach (var item in allNames)
            {
                // A non-string value makes this cast throw. A string matching no const name falls
                // through to the exception below.
                if (string.Equals(item.Name, (string)value, StringComparison.OrdinalIgnoreCase))
                {
                    return (String)item.GetValue(null);
                }
            }

            throw new Exception("Typ " + value + " nie jest zdefiniowany w PoziomWiekowy.");
        }

        /// <summary>
        /// Zwraca listę obsługiwanych wartości
        /// </summary>
        /// <returns>Wartości</returns>
        public List<string> GetListAges()
        {
            var allNames = GetAllDocTypes();
            var retValue = new List<string>();

            // Reflection does not guarantee field order, so callers should not rely on the order
            // of this list.
            foreach (var item in allNames)
            {
                retValue.Add(item.Name);
            }

            return retValue;
        }

        /// <summary>
        /// Konwersja zwrotna. Zawsze zwraca true.
        /// </summary>
        /// <param name="value">Nieużywane</param>
        /// <param name="targetType">Nieużywane</param>
        /// <param name="parameter">Nieużywane</param>
        /// <param name="culture">Nieużywane</param>
        /// <returns>true</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding value is not converted back; every call yields true.
            return true;
        }

        /// <summary>
        /// Pobiera pola stałych poziomów wiekowych
        /// </summary>
        /// <returns>Informacja o stałych poziomów wiekowych</returns>
        private List<FieldInfo> GetAllDocTypes()
        {
            // IsLiteral selects const fields only, which keeps the OW_ title strings out of the
            // results.
            return typeof(PoziomWiekowyKOZE).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                .Where(fi => fi.IsInitOnly == false && fi.IsLiteral == true).ToList();
        }

        /// <summary>
        /// Zwraca Opis okresu badania na podstawie PoziomWiekowyKOZE zrobionego wiekowanie
        /// </summary>
        /// <param name="poziomWiekowy">PoziomWiekowyKOZE zrobionego wiekowanie</param>
        /// <returns>Zwraca opis wiek</returns>
        public static string ConvertToTextKOZEOW(string poziomWiekowy)
        {

                switch (poziomWiekowy)
                {
                    // Both school bands share one initial-assessment title covering age 3 to the
                    // end of age 15.
                    case "Szkolny":
                    case "Przedszkolny":
                        return "KARTA OCENY WSTĘPNEJ - " + OW_WIEK_PRZEDSZKOLNY;
                    case "Poniemowle":
                        return "KARTA OCENY WSTĘPNEJ - " + OW_WIEK_PONIEMOWLĘCY;
                    case "Niemowle":
                        return "KARTA OCENY WSTĘPNEJ - " + OW_WIEK_NIEMOWLĘCY;
                    // Null or an unknown name throws rather than returning an empty title.
                    default:
                        throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
                }
            
        }

        /// <summary>
        /// Zwraca Opis okresu badania na podstawie PoziomWiekowyKOZE zrobionego wiekowanie
        /// </summary>
        /// <param name="poziomWiekowy">PoziomWiekowyKOZE zrobionego wiekowanie</param>
        /// <returns>Zwraca opis wiek</returns>
        public static string ConvertToTextKOZEOS(string poziomWiekowy)
        {

                switch (poziomWiekowy)
                {
                    case "Szkolny":
                        return "KARTA OCENY SZCZEGÓŁOWEJ - lista niepokojących zachowań dziecka w wieku od 10. do końca 15. roku życia";
                    case "Przedszkolny":
                        return "KARTA OCENY SZCZEGÓŁOWEJ - lista niepokojących zachowań dziecka w wieku od 3. do końca 9. roku życia";
                    case "Poniemowle":
                        return "KARTA OCENY SZCZEGÓŁOWEJ - lista niepokojących zachowań dziecka w wieku od 1. do końca 2. roku życia";
                    case "Niemowle":
                        return "KARTA OCENY SZCZEGÓŁOWEJ - lista niepokojących zachowań dziecka w wieku od 1. do końca 11. miesiąca życia";
                    default:
                        throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
                }
        }

        /// <summary>
        /// Zwraca Opis okresu badania na podstawie PoziomWiekowyKOZE zrobionego wiekowanie
        /// </summary>
        /// <param name="poziomWiekowy">PoziomWiekowyKOZE zrobionego wiekowanie</param>
        /// <returns>Zwraca opis wiek</returns>
        public static string ConvertToTextPrzedzialWiekowy(string poziomWiekowy)
        {

                switch (poziomWiekowy)
                {
                    case "Szkolny":
                        return "Okres szkolny w przedziale od 10. do końca 15. roku życia.";
                    case "Przedszkolny":
                        return "Okres przedszkolny i wczesnoszkolny w przedziale od 3. do końca 9. roku życia.";
                    case "Poniemowle":
                        return "Okres poniemowlęcy w przedziale od 1. do końca 2. roku życia.";
                    case "Niemowle":
                        return "Okres niemowlęcy w przedziale od 1. do końca 11. miesiąca życia.";
                    default:
                        throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
                }
            
        }

        /// <summary>
        /// Zwraca PoziomWiekowyKOZE zrobionego wiekowanie dla ankiety KOZE
        /// </summary>
        /// <param name="poziom">poziom z KMDZD</param>
        /// <returns>PoziomWiekowyKOZE zrobionego wiekowanie dla Anekiety KOZE</returns>
        public static string ConvertIntToString(int poziom)
        {
            
            var retValue = "";
            // Bands run 1 = youngest to 4 = oldest, matching PrzedzialWiekowy. Any other number,
            // including -1, gives "".
            switch (poziom)
            {
                case (1): retValue = "Niemowle"; break;
                case (2): retValue = "Poniemowle"; break;
                case (3): retValue = "Przedszkolny"; break;
                case (4): retValue = "Szkolny"; break;
                default: retValue = ""; break;
            }

            return retValue;
        }

        /// <summary>
        /// Zwraca wszystkie obiekty dla ankiety KOZE
        /// </summary>
        /// <returns>Obiekty dla ankiety KOZE</returns>
        public static List<PoziomWiekuKOZE> GetPeriod()
        {
            // Levels are listed in ascending order, 1 to 4.
            List<PoziomWiekuKOZE> tmp = new List<PoziomWiekuKOZE> {
            CreateElement(1),
            CreateElement(2),
            CreateElement(3),
            CreateElement(4)
            };
            return tmp;
        }

        /// <summary>
        /// Tworzy obiekt dla ankiety KOZE
        /// </summary>
        /// <param name="i">Nr poziomu</param>
        /// <returns>Obiekt dla ankiety KOZE</returns>
        private static PoziomWiekuKOZE CreateElement(int i)
        {
            return new PoziomWiekuKOZE(i);
        }

        /// <summary>
        /// Zwraca PoziomWiekowyKOZE zrobionego wiekowanie dla ankiety KOZE
        /// </summary>
        /// <param name="poziom">poziom dla Anekiety KOZE</param>
        /// <returns>PoziomWiekowyKOZE zrobionego wiekowanie dla ankiety KOZE</returns>
        public static int ConvertStringToInt(string poziom)
        {
            
            var retValue = -1;
            // A null string also falls to the default case, so unknown input always yields -1.
            switch (poziom)
            {
                case "Niemowle": retValue = 1; break;
                case "Poniemowle": retValue = 2; break;
                case "Przedszkolny": retValue = 3; break;
                case "Szkolny": retValue = 4; break;
                default: retValue = -1; break;
            }

            return retValue;
        }

        /// <summary>
        /// Zwraca poziom na podstawie [add]
        /// </summary>
        /// <param name="poziom">PoziomWiekowyKOZE zrobionego wiekowanie</param>
        /// <param name="add">wartość poziomu</param>
        /// <returns></returns>
        public static string GetPoziomIncreased(string poziom, int add)
        {
            // An unknown name stops here and returns "" instead of shifting -1.
            var numer = ConvertStringToInt(poziom);
            if (numer < 0)
            {
                return "";
            }
            // The result is not range-checked here. For example, "Poniemowle" with 1 gives 3,
            // which is "Przedszkolny". "Szkolny" with 1 gives 5, and "Niemowle" with -1 gives 0;
            // both return "".
            return ConvertIntToString(numer + add);
        }

        /// <summary>
        /// Maps corrected age, not calendar age, to a band from 1 to 4. It returns -1 outside the
        /// bands.
        /// </summary>
        public static int PrzedzialWiekowy(WiekMetrykalny wiek)
        {
            int year = wiek.WiekSkorygowanyRok;

            // An age of 0 years and 0 months matches no branch and returns -1.
            if (year == 0 && wiek.WiekSkorygowanyMiesiac > 0)
            { // Niemowle | wiek niemowlęcy (od 1. do końca 11. miesiąca życia)
                return 1;
            }
            else if (year > 0 && year < 3)
            {// Poniemowle | wiek poniemowlęcy (od 1. do końca 2. roku życia)
                return 2;
            }
            else if (year >= 3 && year < 10)
            {// Przedszkolny | wiek przedszkolny i wczesnoszkolny (od 3. do końca 9. roku życia)
                return 3;
            }
            else if (year >= 10 && year <= 15)
            {// Szkolny | wiek szkolny (od 10. do końca 15. roku życia)
                return 4;
            }

            return -1;
        }
    }
}
