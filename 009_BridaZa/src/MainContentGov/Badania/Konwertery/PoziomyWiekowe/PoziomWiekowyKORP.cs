/*
 * Converts a child's age between 13 ordered levels in several forms: key names such as "MSC_3_5",
 * the display labels held in the constants, long descriptive sentences, ordinal numbers 1 to 13,
 * and a level computed from years and months. The ordinals give the order, and GetPoziomIncreased
 * and HasPoziomWiekszyNiz work through them. As a WPF IValueConverter, Convert turns a bound key
 * into its label for display. Convert, ConvertBack and ConvertToText throw on unknown input, while
 * the numeric methods return an empty string or -1 instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe
{
    public class PoziomWiekowyKORP : IValueConverter
    {
        /// <summary>
        /// These are display labels, one per level, which Convert returns and ConvertBack accepts.
        /// Each constant's name equals the key string the other methods use for that level.
        /// </summary>
        public const string RZ_8_9 = "8-9 r.ż.";
        public const string RZ_7 = "7 r.ż.";
        public const string RZ_6 = "6 r.ż.";
        public const string RZ_5 = "5 r.ż.";
        public const string RZ_4 = "4 r.ż.";
        public const string RZ_3 = "3 r.ż.";
        public const string MSC_24_35 = "24-35 m.ż.";
        public const string MSC_18_23 = "18-23 m.ż.";
        public const string MSC_12_17 = "12-17 m.ż.";
        public const string MSC_9_11 = "9-11 m.ż.";
        public const string MSC_6_8 = "6-8 m.ż.";
        public const string MSC_3_5 = "3-5 m.ż.";
        public const string MSC_1_2 = "1-2 m.ż.";

        /// <summary>
        /// This is the number of levels. It is also the ordinal of RZ_8_9, the oldest level, which
        /// ConvertStringToInt returns through this constant, so valid ordinals run from 1 to COUNT.
        /// </summary>
        public const int COUNT = 13;

        /// <summary>
        /// The key is taken from value.ToString() and the other parameters are unused, so the
        /// method can be called with just the value. Any string other than the 13 keys throws, and
        /// a null value fails on ToString.
        /// </summary>
        public object Convert(
            object value,
            Type targetType = null,
            object parameter = null,
            CultureInfo culture = null
        )
        {
            switch (value.ToString())
            {
                case "MSC_1_2": return MSC_1_2;
                case "MSC_3_5": return MSC_3_5;
                case "MSC_6_8": return MSC_6_8;
                case "MSC_9_11": return MSC_9_11;
                case "MSC_12_17": return MSC_12_17;
                case "MSC_18_23": return MSC_18_23;
                case "MSC_24_35": return MSC_24_35;
                case "RZ_3": return RZ_3;
                case "RZ_4": return RZ_4;
                case "RZ_5": return RZ_5;
                case "RZ_6": return RZ_6;
                case "RZ_7": return RZ_7;
                case "RZ_8_9": return RZ_8_9;
                default: throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
            }
        }

        /// <summary>
        /// Each call builds a new list of the 13 keys, ordered from the oldest level to the
        /// youngest, which is the reverse of the ordinal numbering.
        /// </summary>
        public List<string> GetListAges()
        {
            return new List<string>()
            {
                "RZ_8_9",
                "RZ_7",
                "RZ_6",
                "RZ_5",
                "RZ_4",
                "RZ_3",
                "MSC_24_35",
                "MSC_18_23",
                "MSC_12_17",
                "MSC_9_11",
                "MSC_6_8",
                "MSC_3_5",
                "MSC_1_2"
            };
        }

        /// <summary>
        /// This takes a display label rather than a key and returns that same label, so its result
        /// is never a key. Unknown text throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value.ToString())
            {
                case MSC_1_2: return MSC_1_2;
                case MSC_3_5: return MSC_3_5;
                case MSC_6_8: return MSC_6_8;
                case MSC_9_11: return MSC_9_11;
                case MSC_12_17: return MSC_12_17;
                case MSC_18_23: return MSC_18_23;
                case MSC_24_35: return MSC_24_35;
                case RZ_3: return RZ_3;
                case RZ_4: return RZ_4;
                case RZ_5: return RZ_5;
                case RZ_6: return RZ_6;
                case RZ_7: return RZ_7;
                case RZ_8_9: return RZ_8_9;
                default: throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
            }
        }

        /// <summary>
        /// Gives the long description for a key. Unlike ConvertIntToString, it throws on unknown
        /// input instead of returning an empty string.
        /// </summary>
        public static string ConvertToText(string poziomWiekowy)
        {
            switch (poziomWiekowy)
            {
                case "MSC_1_2": return "Umiejętności osiągane przez dziecko od 1. do końca 2. miesiąca życia";
                case "MSC_3_5": return "Umiejętności osiągane przez dziecko od 3. do końca 5. miesiąca życia";
                case "MSC_6_8": return "Umiejętności osiągane przez dziecko od 6. do końca 8. miesiąca życia";
                case "MSC_9_11": return "Umiejętności osiągane przez dziecko od 9. do końca 11. miesiąca życia";
                case "MSC_12_17": return "Umiejętności osiągane przez dziecko od 12. do końca 17. miesiąca życia";
                case "MSC_18_23": return "Umiejętności osiągane przez dziecko od 18. do końca 23. miesiąca życia";
                case "MSC_24_35": return "Umiejętności osiągane przez dziecko od 24. do końca 35. miesiąca życia";
                case "RZ_3": return "Umiejętności osiągane przez dziecko w 3 roku życia";
                case "RZ_4": return "Umiejętności osiągane przez dziecko w 4 roku życia";
                case "RZ_5": return "Umiejętności osiągane przez dziecko w 5 roku życia";
                case "RZ_6": return "Umiejętności osiągane przez dziecko w 6 roku życia";
                case "RZ_7": return "Umiejętności osiągane przez dziecko w 7 roku życia";
                case "RZ_8_9": return "Umiejętności osiągane przez dziecko od 8. do 9. roku życia";
                default: throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
            }
        }

        /// <summary>
        /// Ordinal 1 is the youngest level and 13 the oldest. Values outside 1 to 13, such as 0 or
        /// 14 coming from GetPoziomIncreased, give an empty string.
        /// </summary>
        public static string ConvertIntToString(int poziom)
        {
            switch (poziom)
            {
                case 1: return "MSC_1_2";
                case 2: return "MSC_3_5";
                case 3: return "MSC_6_8";
                case 4: return "MSC_9_11";
                case 5: return "MSC_12_17";
                case 6: return "MSC_18_23";
                case 7: return "MSC_24_35";
                case 8: return "RZ_3";
                case 9: return "RZ_4";
                case 10: return "RZ_5";
                case 11: return "RZ_6";
                case 12: return "RZ_7";
                case 13: return "RZ_8_9";
                default: return "";
            }
        }

        /// <summary>
        /// Picks the level for an age given as completed years plus months. The day argument is not
        /// read.
        /// </summary>
        public static string ConvertDateToString(int year, int month, int day)
        {
            if (year < 3)
            {
                // Under 3 years, the age is folded into total months and bucketed by range. For
                // example, year 1 and month 5 give 17 months, which is MSC_12_17, and year 2 and
                // month 0 give 24, which is MSC_24_35. A total of 0, a negative total or one above
                // 35 matches no range.
                month = month + (year * 12);
                if (month > 0 && month <= 2) { return "MSC_1_2"; }
                else if (month > 2 && month <= 5) { return "MSC_3_5"; }
                else if (month > 5 && month <= 8) { return "MSC_6_8"; }
                else if (month > 8 && month <= 11) { return "MSC_9_11"; }
                else if (month > 11 && month <= 17) { return "MSC_12_17"; }
                else if (month > 17 && month <= 23) { return "MSC_18_23"; }
                else if (month > 23 && month <= 35) { return "MSC_24_35"; }
            }
            else
            {
                // From 3 years on only the year counts. Years 8 and 9 share RZ_8_9, and 10 or more
                // matches nothing.
                if (year == 3) { return "RZ_3"; }
                else if (year == 4) { return "RZ_4"; }
                else if (year == 5) { return "RZ_5"; }
                else if (year == 6) { return "RZ_6"; }
                else if (year == 7) { return "RZ_7"; }
                else if (year == 8 || year == 9) { return "RZ_8_9"; }
            }

            // Every unmatched age ends here with a console message and an empty string rather than
            // an exception, so an out-of-range age reaches callers as an empty key.
            Console.WriteLine("Oj, coś przedziały są nie takie.");
            return "";
        }

        /// <summary>
        /// This is the inverse of ConvertIntToString on the 13 keys. Any other string, including
        /// the display labels in the constants, gives -1.
        /// </summary>
        public static int ConvertStringToInt(string poziom)
        {
            switch (poziom)
            {
                case "MSC_1_2": return 1;
                case "MSC_3_5": return 2;
                case "MSC_6_8": return 3;
                case "MSC_9_11": return 4;
                case "MSC_12_17": return 5;
                case "MSC_18_23": return 6;
                case "MSC_24_35": return 7;
                case "RZ_3": return 8;
                case "RZ_4": return 9;
                case "RZ_5": return 10;
                case "RZ_6": return 11;
                case "RZ_7": return 12;
                case "RZ_8_9": return COUNT;
                default: return -1;
            }
        }

        /// <summary>
        /// Shifts a level by add steps through its ordinal; for example, MSC_6_8 with -1 is 3 - 1 =
        /// 2, which is MSC_3_5. An unknown key, or a shift past either end (MSC_1_2 with -1 gives
        /// 0), returns an empty string.
        /// </summary>
        public static string GetPoziomIncreased(string poziom, int add)
        {
            var poziomInt = ConvertStringToInt(poziom);
            if (poziomInt == -1) { return ""; }
            return ConvertIntToString(poziomInt + add);
        }

        //Funkcja sprawdza czy <<poziom1>> jest "NIŻSZY" (bardziej na przód) niż <<poziom2>>. Czyli 3-5m jest "mniejszy" niż 6-8m.
        //Funkcja przydatna przy sprawdzaniu czy umiejętność badana jest odpowiednia dla dziecka (jeżeli naturalnie dziecko ma większy wiek).
        public static bool HasPoziomWiekszyNiz(string poziom1, string poziom2)
        {
            // An unknown key counts as -1, so it ranks below every known level, and equal levels
            // give false.
            return ConvertStringToInt(poziom1) < ConvertStringToInt(poziom2);
        }

    }
}
