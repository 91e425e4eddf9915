/*
 * Models an age range for document schema elements, with bounds counted in years or months, and
 * converts between a compact code form and display text. CreateByCode parses codes such as
 * "RZ_3_5" or "MSC_6" into an Age. The IValueConverter Convert builds the display text and, as a
 * side effect, rewrites AgeCodeName from the bounds. AgeName reads through that converter, so
 * reading it can change the code. Every serialized setter raises a change for AgeName, and
 * comparisons scale year-based starts by 12 so that year and month ranges share one month scale.
 */
using DalbeBex.Resources.Lang.TextDict;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentConverter;
using KDocuments.BridaZa.Schema.Primitives;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Xml.Serialization;

namespace KDocuments.BridaZa.Schema.DocumentElements
{
    public class Age : SchemaElementChanged, IValueConverter, IComparer<string>
    {
        /// <summary>
        /// Returned by Convert when no number is written, as when From and To are both 0.
        /// </summary>
        [XmlIgnore]
        const string NoFillAge = "Nie określono poprawnych przedziałów wiekowych.";
        int from;
        int to;
        bool showInYear;
        string ageCodeName;
        string specialShortName;

        [XmlAttribute]
        public int From { get => from; set => SetPropertyWithChanged(ref from, value, () => RaisePropertyChanged(nameof(AgeName))); }
        [XmlAttribute]
        public int To { get => to; set => SetPropertyWithChanged(ref to, value, () => RaisePropertyChanged(nameof(AgeName))); }
        [XmlAttribute]
        public bool ShowInYear { get => showInYear; set => SetPropertyWithChanged(ref showInYear, value, () => RaisePropertyChanged(nameof(AgeName))); }
        [XmlAttribute]
        public string AgeCodeName { get => ageCodeName; set => SetPropertyWithChanged(ref ageCodeName, value, () => RaisePropertyChanged(nameof(AgeName))); }
        [XmlAttribute]
        public string SpecialShortName { get => specialShortName; set => SetPropertyWithChanged(ref specialShortName, value, () => RaisePropertyChanged(nameof(AgeName))); }

        [XmlIgnore]
        public string AgeName
        {
            get
            {
                // A non-blank SpecialShortName overrides the computed text, so the converter is
                // not run and AgeCodeName is left untouched.
                if (!string.IsNullOrWhiteSpace(SpecialShortName))
                    return SpecialShortName;
                // Passing this into Convert makes it rebuild this instance's own AgeCodeName from
                // From and To whenever a number is present.
                return ((IValueConverter)this).Convert(this, typeof(Age), null, null).ToString();
            }
        }
        public string GetAgeInterval()
        {
            // From 3 and To 5 in years gives "3‑5 " plus the word form chosen for 5. When To is
            // not above From, only From is written. The word form is chosen for To when To is
            // positive, else for From.
            var ret = From.ToString();
            if (From < To)
                ret += "‑" + To.ToString();
            ret += " ";
            if(ShowInYear)
                ret += LanguageDict.SyntaxDefinition.SyntaxOfNumber(To > 0 ? To : From, "rok", "lata", "lat");
            else
                ret += LanguageDict.SyntaxDefinition.SyntaxOfNumber(To > 0 ? To : From, "miesiąc", "miesiące", "miesięcy");
            return ret;
        }

        public string GetAgeNumberName()
        {
            // Years mode writes From years and 0 months up to the upper year and 11 months, so 3
            // to 5 gives "3;0‑5;11". Months mode gives "3.‑5.". When To is not above From, the
            // upper bound repeats From.
            if(ShowInYear)
                return $"{From};0‑{(From < To ? To : From)};11";
            return $"{From}.‑{(From < To ? To : From)}.";
        }

        public int? CompareAgeInColection(Age age)
        {
            // Gives the index distance from this age to the given one in the parent
            // AgeCollection's list, positive when age lies later. Gives null when the parent is
            // not an AgeCollection or age is not in it.
            if (Parent is AgeCollection ageCol && ageCol.Ages.Contains(age))
            {
                var whoAge = ageCol.Ages.IndexOf(this);
                return ageCol.Ages.IndexOf(age) - whoAge;
            }
            return null;
        }

        public bool IsInInterval(int age, int month)
        {
            int ageMonth;
            // In years mode only whole years from month are added to age, so the value stays in
            // years. In months mode, age 2 and month 3 give 27.
            if (ShowInYear)
                ageMonth = age + month / 12;
            else
                ageMonth = age * 12 + month;
            // An inverted range, where From is above To (as when To is left at 0), matches only
            // the exact From value.
            if ((From <= ageMonth && ageMonth <= To) || (From > To && ageMonth == From))
                return true;
            return false;
        }

        public Age Clone()
        {
            // Copies the five serialized values; Parent is not copied.
            return new Age { From = From, To = To, ShowInYear = ShowInYear, AgeCodeName = AgeCodeName, SpecialShortName = SpecialShortName };
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Age age;
            // A string is parsed as a code into a fresh Age, so the code rewrite below lands on
            // that temporary object. An Age value is rewritten in place.
            if (value is string s)
                age = CreateByCode(s);
            else
                age = value as Age;
            string ret = "";
            // Null gives the undefined text. The special codes "-", "#", a single space and the
            // empty string each map to fixed text before any bound is read.
            if (age == null)
                return "Nieokreślony";
            if (age.AgeCodeName == "-")
                return "Brak";
            if (age.AgeCodeName == "#" || age.AgeCodeName == " ")
                return "";
            if (age.AgeCodeName == "")
                return "Domyślny";
            // ret gets From only when some bound is positive, then "-To" when To exceeds From.
            // From 0 and To 6 give "0-6".
            if (age.From > 0 || age.To > 0)
                ret += age.From;
            if (age.From < age.To)
                ret += (ret.Length > 0 ? "-" : "") + age.To.ToString();
            // The code is rebuilt from the numbers, e.g. years 3 to 5 gives "RZ_3_5" and text "3-5
            // r.ż."; with no numbers the code is kept as it is.
            var names = ret.Replace('-', '_');
            if (age.ShowInYear)
            {
                if (ret.Length != 0)
                    age.AgeCodeName = "RZ_" + names;
                return (ret.Length != 0) ? ret += " r.ż." : NoFillAge;
            }
            if (ret.Length != 0)
                age.AgeCodeName = "MSC_" + names;
            return (ret.Length != 0) ? ret += " m.ż." : NoFillAge;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back from text is not supported and throws.
            throw new NotSupportedException();
        }

        public static Age CreateByCode(string code)
        {
            // Null or blank codes give null, which the IComparer Compare handles by falling back
            // to ordinal order.
            if (string.IsNullOrWhiteSpace(code)) return null;
            var ret = new Age();
            string[] def = code.Split('_');
            // The prefix before the first underscore selects the unit. Any other prefix yields an
            // Age with code " " and zero bounds, which Convert shows as empty text.
            switch (def[0])
            {
                case "RZ":
                    ret.ShowInYear = true;
                    break;
                case "MSC":
                    ret.ShowInYear = false;
                    break;
                default:
                    ret.ShowInYear = false;
                    ret.AgeCodeName = " ";
                    return ret;
            }
            ret.AgeCodeName = code;
            // The second part must parse as an integer, else an exception is thrown. A third part
            // sets To only when it parses, so "MSC_6_x" leaves To at 0.
            if (!int.TryParse(def[1], out int val))
                throw new Exception("Oczekiwano wartości liczbowej");
            ret.From = val;
            if (def.Count() == 3 && int.TryParse(def[2], out val))
                ret.To = val;
            return ret;
        }

        public static bool Compare(string age, string ageToCompare, AgeComparisionEnum comparision)
        {
            return Compare(CreateByCode(age), CreateByCode(ageToCompare), comparision);
        }

        public static bool Compare(Age ageMain, Age ageToCompare, AgeComparisionEnum comparision)
        {
            // Only the starts are compared, each scaled to months when in years, so RZ_1 (12)
            // equals MSC_12. To plays no part.
            var mainFrom = ageMain.From;
            var toFrom = ageToCompare.From;
            if (ageMain.ShowInYear) mainFrom *= 12;
            if (ageToCompare.ShowInYear) toFrom *= 12;
            switch (comparision)
            {
                case AgeComparisionEnum.Bigger:
                    return mainFrom < toFrom;
                case AgeComparisionEnum.Equal:
                    return mainFrom == toFrom;
                case AgeComparisionEnum.Smaller:
                    return mainFrom > toFrom;
            }
            return false;
        }

        public bool Compare(Age age, AgeComparisionEnum comparision)
        {
            return Compare(this, age, comparision);
        }

        public override string ToString()
        {
            return AgeCodeName + "   " + base.ToString();
        }

        public int Compare(string x, string y)
        {
            // Codes are parsed fresh, so scaling From here leaves no stored age changed; a null or
            // blank code yields null, and then the codes are ordered ordinally as in AgeCodeCompare.
            var ageX = CreateByCode(x);
            var ageY = CreateByCode(y);
            if (ageX == null || ageY == null) return string.CompareOrdinal(x, y);
            if (ageX.showInYear)
                ageX.From = ageX.From * 12;
            if (ageY.showInYear)
                ageY.From = ageY.From * 12;
            // For example, "RZ_1" against "MSC_18" compares 12 with 18 and returns a negative
            // value.
            return ageX.From.CompareTo(ageY.From);
        }
    }
}
