/*
 * Computes a child's age between a birth date and a study date as days, months and years, counting
 * every month as 30 days and every year as 12 months. It also computes a corrected age, which
 * takes a count of missing days (cut to whole weeks) off that age while the age is under three
 * years. Callers set dates whole through BirdDate, StudyDate, SetDates or the constructor, or part
 * by part through the day, month and year properties. Each change reruns ObliczWiek, then
 * ObliczSkorygowany, which fill the result properties and the "year;month" strings. Every change
 * raises PropertyChanged, and problems are reported as text in Error rather than thrown.
 */
using System;
using System.ComponentModel;


namespace CSharpClasses.Common
{
    /// <summary>
    /// Class that calculates age metrical and adjusted
    /// </summary>
    public class WiekMetrykalny : INotifyPropertyChanged
    {
        // static constans more or less the same string strings
        public static String BIRD_DATE = "BirdDate";
        /// <summary>
        /// Like BIRD_DATE, this string matches a property name and is passed to
        /// RaisePropertyChanged, so bindings on StudyDate refresh when the date is rebuilt from its
        /// parts.
        /// </summary>
        public static String STUDY_DATE = "StudyDate";
        /// <summary>
        /// These three texts are the only values Error takes besides "": the first for an invalid
        /// date part, the second when a date is missing, the third when birth is later than study.
        /// </summary>
        private const String NoCorrectDate = "Wprowadzona data jest błędna.";
        private const String NoDate = "Data jest pusta.";
        private const String DateBirdIsAfterOfDateStudy = "Data badania jest wcześniejsza niż data urodzenia.";

        // vars
        DateTime? _birdDate;
        DateTime? _studyDate;

        /// <summary>
        /// These parts mirror the two dates but may hold values that form no valid date, such as
        /// day 31 with month 2. They hold -1 when the date is null or when a part below 1 was
        /// entered. In those cases the matching DateTime field is null.
        /// </summary>
        int _birdDateDay = 0;
        int _birdDateMonth = 0;
        int _birdDateYear = 0;
        int _studyDateDay = 0;
        int _studyDateMonth = 0;
        int _studyDateYear = 0;

        /// <summary>
        /// Count of days of none existing index age metrical
        /// </summary>
        int _wsMissingDays = 0;
        #region Public Properties
        /// <summary>
        /// Age of child in day yet
        /// </summary>
        public int WiekMetrykalnyDzien
        {
            get
            {
                return _wiekMetrykalny[0];
            }
            private set
            {
                if (WiekMetrykalnyDzien == value) return;
                if (this._wiekMetrykalny[0] != value)
                {
                    this._wiekMetrykalny[0] = value;
                    RaisePropertyChanged("WiekMetrykalnyDzien");
                }
            }
        }
        /// <summary>
        /// Age of child in month yet
        /// </summary>
        public int WiekMetrykalnyMiesiac
        {
            get
            {
                return _wiekMetrykalny[1];
            }
            private set
            {
                if (WiekMetrykalnyMiesiac == value) return;
                if (this._wiekMetrykalny[1] != value)
                {
                    this._wiekMetrykalny[1] = value;
                    RaisePropertyChanged("WiekMetrykalnyMiesiac");
                }
            }
        }

        /// <summary>
        /// Age of child in year yet
        /// </summary>
        public int WiekMetrykalnyRok
        {
            get
            {
                return _wiekMetrykalny[2];
            }
            private set
            {
                if (WiekMetrykalnyRok == value) return;
                if (this._wiekMetrykalny[2] != value)
                {
                    this._wiekMetrykalny[2] = value;
                    RaisePropertyChanged("WiekMetrykalnyRok");
                }
            }
        }
        /// <summary>
        /// Corrected Age of child in day yet
        /// </summary>
        public int WiekSkorygowanyDzien
        {
            get
            {
                return _wiekSkorygowany[0];
            }
            private set
            {
                if (WiekSkorygowanyDzien == value) return;
                if (this._wiekSkorygowany[0] != value)
                {
                    this._wiekSkorygowany[0] = value;
                    RaisePropertyChanged("WiekSkorygowanyDzien");
                }
                // This follows a real change, since the early return above skips equal values. It
                // lets bindings on the derived WiekSkorygowanyWMiesiąch flag refresh.
                RaisePropertyChanged("WiekSkorygowanyWMiesiąch");
            }
        }
        /// <summary>
        /// Corrected Age of child in month yet
        /// </summary>
        public int WiekSkorygowanyMiesiac
        {
            get
            {
                return _wiekSkorygowany[1];
            }
            private set
            {
                if (WiekSkorygowanyMiesiac == value) return;
                if (this._wiekSkorygowany[1] != value)
                {
                    this._wiekSkorygowany[1] = value;
                    RaisePropertyChanged("WiekSkorygowanyMiesiac");
                }
                RaisePropertyChanged("WiekSkorygowanyWMiesiąch");
            }
        }
        /// <summary>
        /// Corrected Age of child in year yet
        /// </summary>
        public int WiekSkorygowanyRok
        {
            get
            {
                return _wiekSkorygowany[2];
            }
            private set
            {
                if (WiekSkorygowanyRok == value) return;
                if (this._wiekSkorygowany[2] != value)
                {
                    this._wiekSkorygowany[2] = value;
                    RaisePropertyChanged("WiekSkorygowanyRok");
                }
                RaisePropertyChanged("WiekSkorygowanyWMiesiąch");
            }
        }
        /// <summary>
        /// Whether the corrected age is greater than zero (1) or not (0)
        /// </summary>
        public int WiekSkorygowanyWMiesiąch
        {
            get
            {
                // Days are added to months here without conversion. For example, 0 years, 0 months
                // and 5 days gives 5 > 0, so 1. All zeros gives 0.
                if (WiekSkorygowanyRok * 12 + WiekSkorygowanyMiesiac + WiekSkorygowanyDzien > 0) return 1;
                return 0;
            }
        }


        private String _error;
        /// <summary>
        /// ObliczWiek clears this to "" at its start, so any message meant to last must be set
        /// after that call, as CanParseNewDate and the validators do.
        /// </summary>
        public String Error
        {
            get
            {
                return _error;
            }
            private set
            {
                if (_error != value)
                {
                    _error = value;
                    RaisePropertyChanged("Error");
                }
            }
        }


        #endregion

        #region Constructors
        int[] _wiekMetrykalny = new int[] { 0, 0, 0 };//dzien,miesiac,rok

        int[] _wiekSkorygowany = new int[] { 0, 0, 0 };//dzien,miesiac,rok

        public WiekMetrykalny() { }
        /// <summary>
        /// MissingDays stays 0 here, so the corrected age equals the metric age until MissingDays
        /// is set.
        /// </summary>
        public WiekMetrykalny(DateTime? birdDate, DateTime? studyDate)
        {
            BirdDate = birdDate;
            StudyDate = studyDate;
            ObliczWiek();
        }

        /// <summary>
        /// Method sets all key parameters. Dates must be set all three, in case only one is set is seted as NULL
        /// </summary>
        /// <param name="bird">Date of birth</param>
        /// <param name="study">Date of study, by default null</param>
        /// <param name="iloscDni">Count of missing days</param>
        public void SetDates(DateTime? bird, DateTime? study = null, int iloscDni = 0)
        {
            // Missing days go first so that the final ObliczWiek uses them. Each date setter also
            // recalculates on its own, and the last call gives the result with both dates in
            // place. Leaving study at its default null gives zeros and the missing-date message.
            MissingDays = iloscDni;
            StudyDate = study;
            BirdDate = bird;
            ObliczWiek();
        }



        #endregion


        /// <summary>
        /// Because the field is passed as the out argument, the assignment below writes the part
        /// field before CanParseNewDate reads the three parts. A value below 1 becomes -1, which
        /// makes the DateTime constructor throw, so the date ends up null.
        /// </summary>
        private void ValidateBirdData(int value, out int birdDateElem, string birdHandler)
        {
            if (value < 1)
            {
                birdDateElem = -1;
                _birdDate = null;
            }
            else birdDateElem = value;
            // Values above range, for example month 13 or day 30 in February, also fail here and
            // leave _birdDate null. An in-range combination rebuilds the date and recalculates the
            // age.
            CanParseNewDate(_birdDateYear, _birdDateMonth, _birdDateDay, out _birdDate);
            RaisePropertyChanged(birdHandler);
            RaisePropertyChanged(BIRD_DATE);
            // This comes after CanParseNewDate, because its ObliczWiek call clears Error. Setting
            // the message earlier would lose it.
            if (value < 1)
                Error = NoCorrectDate;
        }
        /// <summary>
        /// Same steps as ValidateBirdData, applied to the study date parts and _studyDate.
        /// </summary>
        private void ValidateStudyData(int value, out int studyDateElem, string studyHandler)
        {
            if (value < 1)
            {
                studyDateElem = -1;
                _studyDate = null;
            }
            else studyDateElem = value;
            CanParseNewDate(_studyDateYear, _studyDateMonth, _studyDateDay, out _studyDate);
            RaisePropertyChanged(studyHandler);
            RaisePropertyChanged(STUDY_DATE);
            if (value < 1)
                Error = NoCorrectDate;
        }

        /// <summary>
        /// Check if can be parsed year month day (-1) into DateTime DateTime 
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private bool CanParseNewDate(int year, int month, int day, out DateTime? date)
        {
            try
            {
                // The DateTime constructor decides validity: it throws ArgumentOutOfRangeException
                // for any year, month or day outside its range, including the -1 used for cleared
                // parts.
                date = new DateTime(year, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                date = null;
                ObliczWiek();
                // Set after ObliczWiek, which would otherwise leave the missing-date message, so
                // an invalid part is reported as an invalid date.
                Error = NoCorrectDate;
                return false;
            }
            ObliczWiek();
            return true;
        }



        #region Public methods and props

        #region Dates recognition

        /// <summary>
        /// Metric Birth date
        /// </summary>
        public DateTime? BirdDate
        {
            get
            {
                return _birdDate;
            }
            set
            {
                // Object.Equals compares the boxed nullable values, so setting the same date, or
                // null over null, raises nothing and skips recalculation.
                if (Object.Equals(_birdDate, value))
                    return;
                // Snapshot of the old parts in day, month, year order, with -1 for a null date.
                // The code below uses it to raise events only for parts that changed.
                int[] day = _birdDate == null ? new int[] { -1, -1, -1 } : new int[] { _birdDate.Value.Day, _birdDate.Value.Month, _birdDate.Value.Year };
                _birdDate = value;
                if (_birdDate != null)
                {
                    _birdDateDay = _birdDate.Value.Day;
                    _birdDateMonth = _birdDate.Value.Month;
                    _birdDateYear = _birdDate.Value.Year;
                }
                else
                {
                    _birdDateDay = -1;
                    _birdDateMonth = -1;
                    _birdDateYear = -1;
                }

                ObliczWiek();
                // Only parts that differ raise their own event. For example, moving from
                // 10.05.2020 to 10.06.2020 raises BirdDateMonth but not BirdDateDay or
                // BirdDateYear.
                if (_birdDateDay != day[0] || _birdDateMonth != day[1] || _birdDateYear != day[2])
                {
                    if (_birdDateDay != day[0])
                        RaisePropertyChanged("BirdDateDay");
                    if (_birdDateMonth != day[1])
                        RaisePropertyChanged("BirdDateMonth");
                    if (_birdDateYear != day[2])
                        RaisePropertyChanged("BirdDateYear");
                    RaisePropertyChanged(BIRD_DATE);
                    RaisePropertyChanged("BirdDate");
                }

            }
        }
        /// <summary>
        /// Day number in Metric Birth date
        /// </summary>
        public int BirdDateDay
        {
            get
            {
                return _birdDateDay;
            }
            set
            {
                if (_birdDateDay == value) return;
                // ValidateBirdData already raised this name, so listeners see it twice per change.
                ValidateBirdData(value, out _birdDateDay, "BirdDateDay");
                RaisePropertyChanged("BirdDateDay");
            }
        }

        /// <summary>
        /// Month number in Metric Birth date
        /// </summary>
        public int BirdDateMonth
        {
            get
            {
                return _birdDateMonth;
            }
            set
            {
                if (_birdDateMonth == value) return;
                ValidateBirdData(value, out _birdDateMonth, "BirdDateMonth");
                RaisePropertyChanged("BirdDateMonth");
            }
        }

        /// <summary>
        /// Year  in Metric Birth date
        /// </summary>
        public int BirdDateYear
        {
            get
            {
                return _birdDateYear;
            }
            set
            {
                if (_birdDateYear == value) return;
                ValidateBirdData(value, out _birdDateYear, "BirdDateYear");
                RaisePropertyChanged("BirdDateYear");
            }
        }

        /// <summary>
        /// Date of study
        /// </summary>
        public DateTime? StudyDate
        {
            get
            {
                return _studyDate;
            }
            set
            {
                if (Object.Equals(_studyDate, value))
                    return;
                // Same snapshot as in BirdDate, used to raise events only for the study date parts
                // that changed.
                int[] day = _studyDate == null ? new int[] { -1, -1, -1 } : new int[] { _studyDate.Value.Day, _studyDate.Value.Month, _studyDate.Value.Year };
                _studyDate = value;
                if (_studyDate != null)
                {
                    _studyDateDay = _studyDate.Value.Day;
                    _studyDateMonth = _studyDate.Value.Month;
                    _studyDateYear = _studyDate.Value.Year;
                }
                else
                {
                    _studyDateDay = -1;
                    _studyDateMonth = -1;
                    _studyDateYear = -1;
                }

                ObliczWiek();
                if (_studyDateDay != day[0] || _studyDateMonth != day[1] || _studyDateYear != day[2])
                {
                    if (_studyDateDay != day[0])
                        RaisePropertyChanged("StudyDateDay");
                    if (_studyDateMonth != day[1])
                        RaisePropertyChanged("StudyDateMonth");
                    if (_studyDateYear != day[2])
                        RaisePropertyChanged("StudyDateYear");
                    RaisePropertyChanged(STUDY_DATE);
                }
            }
        }
        /// <summary>
        /// Day number in date of study
        /// </summary>
        public int StudyDateDay
        {
            get
            {
                return _studyDateDay;
            }
            set
            {
                if (_studyDateDay == value) return;
                ValidateStudyData(value, out _studyDateDay, "StudyDateDay");
                RaisePropertyChanged("StudyDateDay");
            }
        }

        /// <summary>
        /// Month number in Metric date of study
        /// </summary>
        public int StudyDateMonth
        {
            get
            {
                return _studyDateMonth;
            }
            set
            {
                if (_studyDateMonth == value) return;
                ValidateStudyData(value, out _studyDateMonth, "StudyDateMonth");
                RaisePropertyChanged("StudyDateMonth");
            }
        }

        /// <summary>
        /// Year in Metric Birth date
        /// </summary>
        public int StudyDateYear
        {
            get
            {
                return _studyDateYear;
            }
            set
            {
                if (_studyDateYear == value) return;
                ValidateStudyData(value, out _studyDateYear, "StudyDateYear");
                RaisePropertyChanged("StudyDateYear");
            }
        }

        #endregion

        /// <summary>
        /// Count of days of non existence index age metrical
        /// </summary>
        public int MissingDays
        {
            get
            {
                return _wsMissingDays;
            }
            set
            {
                if (_wsMissingDays == value)
                    return;
                // This cuts the value down to a whole number of weeks toward zero. For example, 17
                // becomes 14 and 6 becomes 0. A negative value such as -10 becomes -7 and is then
                // stored as 0.
                value = value - value % 7;
                if (value < 0)
                {
                    _wsMissingDays = 0;
                    RaisePropertyChanged("MissingDays");
                }
                else
                {
                    _wsMissingDays = value;
                    RaisePropertyChanged("MissingDays");
                }
                // Only the corrected age depends on missing days, so the metric age is left as it
                // is.
                ObliczSkorygowany();
            }
        }

        #region To Way Incapsulation 
        string _wiekMetrykalnyStr;

        /// <summary>
        /// Metric Age Str. Year;Month
        /// </summary>
        public string WiekMetrykalnyStr
        {
            get
            {
                return _wiekMetrykalnyStr;
            }
            private set
            {
                if (value == _wiekMetrykalnyStr)
                    return;
                _wiekMetrykalnyStr = value;
                RaisePropertyChanged("WiekMetrykalnyStr");
            }
        }
        string _wiekSkorygowanyStr;
        public string WiekSkorygowanyStr
        {
            get
            {
                return _wiekSkorygowanyStr;
            }
            private set
            {
                if (value == _wiekSkorygowanyStr)
                    return;
                _wiekSkorygowanyStr = value;
                RaisePropertyChanged("WiekSkorygowanyStr");
            }
        }
        #endregion

        #region Private Methods
        private void PrepareWiekStr()
        {
            // For example, 2 years and 10 months gives "2;10". Days are left out of both strings.
            WiekMetrykalnyStr = WiekMetrykalnyRok.ToString() + ";" + WiekMetrykalnyMiesiac.ToString();
            WiekSkorygowanyStr = WiekSkorygowanyRok.ToString() + ";" + WiekSkorygowanyMiesiac.ToString();
        }

        /// <summary>
        /// Runs through the private setters, so each result that was non-zero raises its own event
        /// before the strings are rebuilt as "0;0".
        /// </summary>
        private void ResetWiek()
        {
            WiekMetrykalnyDzien = 0;
            WiekMetrykalnyMiesiac = 0;
            WiekMetrykalnyRok = 0;
            WiekSkorygowanyDzien = 0;
            WiekSkorygowanyMiesiac = 0;
            WiekSkorygowanyRok = 0;
            PrepareWiekStr();

        }
        #endregion

        #region Methods to calculate
        /// <summary>
        /// Calculation of metric age
        /// </summary>
        private void ObliczWiek()
        {
            // Error is cleared first, so a successful calculation leaves it empty. Callers that
            // need a different message set it after this method returns.
            Error = "";
            if (!_birdDate.HasValue || !_studyDate.HasValue)
            {
                ResetWiek();
                Error = NoDate;
                return;
            }
            // A study date earlier than the birth date yields zeros and a message, never a
            // negative age. Equal dates give an age of 0.
            if (DateTime.Compare(_birdDate.Value, _studyDate.Value) > 0)
            {
                ResetWiek();
                Error = DateBirdIsAfterOfDateStudy;
                return;
            }

            int[] birth = new int[] { _birdDate.Value.Day, _birdDate.Value.Month, _birdDate.Value.Year };
            int[] study = new int[] { _studyDate.Value.Day, _studyDate.Value.Month, _studyDate.Value.Year };
            // Borrowing uses 30 days and 12 months. For example, birth 25.03.2020 and study
            // 10.02.2023: day 10 < 25 becomes 40 with month 1; month 1 < 3 becomes 13 with year
            // 2022. The difference is 15 days, 10 months and 2 years.
            if (study[0] < birth[0])
            {
                study[0] += 30;
                study[1]--;
            }
            if (study[1] < birth[1])
            {
                study[1] += 12;
                study[2]--;
            }
            int[] diff = new int[] { study[0] - birth[0], study[1] - birth[1], study[2] - birth[2] };
            // Without a borrow, the day difference can reach 30. For example, birth 01.01.2020 and
            // study 31.12.2020 give 30 days and 11 months, which become 0 days and 12 months, and
            // then 0 months and 1 year.
            if (diff[0] >= 30)
            {
                diff[0] -= 30;
                diff[1]++;
                if (diff[1] >= 12)
                {
                    diff[1] -= 12;
                    diff[2]++;
                }
            }
            WiekMetrykalnyDzien = diff[0];
            WiekMetrykalnyMiesiac = diff[1];
            WiekMetrykalnyRok = diff[2];
            // The corrected age is always recomputed from the new metric age. This also happens on
            // the reset paths above, through ResetWiek.
            ObliczSkorygowany();
        }



        /// <summary>
        /// Calculation of corrected age
        /// </summary>
        private void ObliczSkorygowany()
        {
            int[] age = new int[] { WiekMetrykalnyDzien, WiekMetrykalnyMiesiac, WiekMetrykalnyRok };
            // From three years on, missing days are ignored and the corrected age copies the
            // metric age.
            if (WiekMetrykalnyRok >= 3)
            {
                WiekSkorygowanyDzien = WiekMetrykalnyDzien;
                WiekSkorygowanyMiesiac = WiekMetrykalnyMiesiac;
                WiekSkorygowanyRok = WiekMetrykalnyRok;
                PrepareWiekStr();
                return;
            }
            // Missing days split with the same 30-day month. For example, 63 days becomes 2 months
            // and 3 days, and 400 days becomes 13 months and 10 days, then 1 year and 1 month.
            int missingMonths = _wsMissingDays / 30;
            int missingDaysRest = _wsMissingDays - missingMonths * 30;
            int missingYears = 0;
            // Exactly 12 months is not turned into a year, because the test is strictly greater
            // than 12.
            if (missingMonths > 12)
            {
                missingYears = missingMonths / 12;
                missingMonths -= missingYears * 12;
            }
            int[] missing = new int[] { missingDaysRest, missingMonths, missingYears };
            // Same borrowing as in ObliczWiek. For example, an age of 5 months and 10 days minus
            // 63 days needs no borrow and gives 3 months and 7 days.
            if (age[0] < missing[0])
            {
                age[0] += 30;
                age[1]--;
            }
            if (age[1] < missing[1])
            {
                age[1] += 12;
                age[2]--;
            }
            int[] corrected = new int[] { age[0] - missing[0], age[1] - missing[1], age[2] - missing[2] };
            // A negative part means the missing time exceeds the age, so the whole corrected age
            // is set to zero. For example, 2 months and 1 day minus 70 days borrows to 31 days, 13
            // months and year -1, then becomes 0.
            if (corrected[0] < 0 || corrected[1] < 0 || corrected[2] < 0)
            {
                corrected[0] = 0;
                corrected[1] = 0;
                corrected[2] = 0;
            }
            WiekSkorygowanyDzien = corrected[0];
            WiekSkorygowanyMiesiac = corrected[1];
            WiekSkorygowanyRok = corrected[2];
            PrepareWiekStr();
        }
        #endregion



        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so code outside the class can raise events too. With no subscribers it does
        /// nothing.
        /// </summary>
        public void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
