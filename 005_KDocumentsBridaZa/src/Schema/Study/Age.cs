/*
 * Describes one age bracket of a study, stored as XML attributes, and also serves as a WPF value
 * converter that turns an Age, or its code string, into a display label. Setting From, To or
 * ShowInYear also raises a change notification for AgeName, so bound labels refresh. Reading
 * AgeName runs Convert on the instance itself, which rewrites AgeCodeName as a side effect.
 * GenerateFromCode parses the code format that Convert writes, so a code can be turned back into a
 * bracket.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Xml.Serialization;

namespace KDocuments.BridaZa.Schema.Study
{
    public class Age : IValueConverter, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// From and To are in years when ShowInYear is true and in months otherwise; IsInInterval
        /// treats both ends as inclusive.
        /// </summary>
        [XmlAttribute]
        public int From
        {
            get { return _from; }
            set
            {
                if (_from == value)
                    return;
                _from = value;
                OnPropertyChanged("AgeName");
                OnPropertyChanged("From");
            }
        }

        [XmlAttribute]
        public int To
        {
            get { return _to; }
            set
            {
                if (_to == value)
                    return;
                _to = value;
                OnPropertyChanged("AgeName");
                OnPropertyChanged("To");
            }
        }

        [XmlIgnore] private const string NoFillAge = "Nie określono poprawnych przedziałów wiekowych.";

        [XmlAttribute]
        public bool ShowInYear
        {
            get { return _showInYear; }
            set
            {
                if (_showInYear == value)
                    return;
                _showInYear = value;
                OnPropertyChanged("AgeName");
                OnPropertyChanged("ShowInYear");
            }
        }

        [XmlIgnore]
        public string AgeName
        {
            // Because Convert is run on this instance, reading the label also sets AgeCodeName and
            // may raise its change notification.
            get { return ((IValueConverter) this).Convert(this, typeof (Age), null, null).ToString(); }
        }

        [XmlAttribute]
        public string AgeCodeName
        {
            get { return _ageCodeName; }
            set
            {
                if (string.Equals(_ageCodeName, value, StringComparison.Ordinal))
                    return;
                _ageCodeName = value;
                OnPropertyChanged("AgeCodeName");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The sample is converted to the bracket's unit. In years, whole years in month are added,
        /// so 3 years 14 months gives 4. In months it is age*12+month, so 3 years 5 months gives
        /// 41. When From is greater than To, only an exact match of From counts: From 5, To 0
        /// matches just 5.
        /// </summary>
        public bool IsInInterval(int age, int month)
        {
            int wiekProbki;
            if (ShowInYear)
                wiekProbki = age + month/12;
            else
                wiekProbki = age*12 + month;

            if ((From <= wiekProbki && wiekProbki <= To) ||
                (From > To && wiekProbki == From))
                return true;
            else
                return false;
        }

        /// <summary>
        /// From 2, To 5 in years gives "2-5 r.ż." and AgeCodeName "RZ_2_5". From 3, To 0 in months
        /// gives "3 m.ż." and "MSC_3". If both bounds are 0 or below, the result is NoFillAge. A
        /// null or non-Age value returns the fallback label and changes no object.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Age ag;
            if (value is string)
                ag = GenerateFromCode(value as string);
            else
                ag = value as Age;
            var name = "";
            var age = "";
            if (ag == null)
                return "Nieokreślony";
            if (ag.From > 0 || ag.To > 0)
                age = ag.From.ToString();
            if (ag.From < ag.To)
                age += (age.Length > 0 ? "-" : "") + ag.To;
            name = age.Replace('-', '_');
            if (ag.ShowInYear)
            {
                ag.AgeCodeName = "RZ_" + name;
                return (age.Length > 0) ? (age += " r.ż.") : NoFillAge;
            }
            ag.AgeCodeName = "MSC_" + name;
            return (age.Length > 0) ? (age += " m.ż.") : NoFillAge;
        }

        /// <summary>
        /// Expects a prefix, an underscore and one or two numbers, as written by Convert. "RZ_2_5"
        /// gives years, From 2, To 5; any other prefix means months. A number that fails to parse
        /// becomes 0. A code with no underscore has no second part, so cos[1] throws.
        /// </summary>
        private Age GenerateFromCode(string code)
        {
            var cos = code.Split('_');
            var obj = new Age();
            if (cos[0] == "RZ")
                obj.ShowInYear = true;
            else
                obj.ShowInYear = false;
            int res;
            int.TryParse(cos[1], out res);
            obj.From = res;
            if (cos.Count() == 3)
            {
                int.TryParse(cos[2], out res);
                obj.To = res;
            }
            return obj;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region PropertyChnanged

        public event PropertyChangedEventHandler PropertyChanged;


        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private int _from;
        private int _to;
        private bool _showInYear;
        private string _ageCodeName;
    }
}
