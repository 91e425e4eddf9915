/*
 * Counts spoken syllables and kinds of disfluency for a speech sample, turns the counts into
 * ratios, keeps the three longest disfluency durations and maps a duration to a labelled time
 * bucket. Callers drive it through the internal Add and Substract methods. These change counts
 * only through the public property setters, so each change raises INotifyPropertyChanged for the
 * count itself and for every derived property that reads it. Derived values are never stored; they
 * are recomputed from the private fields on each read. The two dates and the age in years and
 * months are plain bindable values, and this class computes no link between them.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace CalviDor.DisfluencyAnalyzer
{
    public class Analyzer : INotifyPropertyChanged
    {
        // ReSharper disable UnusedMethodReturnValue.Global
        // ReSharper disable RedundantCommaInArrayInitializer

        #region Fields

        private readonly IList<double> _thresholds = new List<double>();
        /// <summary>
        /// Running counts that the Add and Substract methods change only through the property
        /// setters, so a notification goes out with every change.
        /// </summary>
        private int _totalSyllables;
        private int _totalBlocks;
        private int _totalRepetitions;
        private int _totalProlongations;
        private int _totalRepetitionsInMultiSyllable;
        private int _totalInclusions;
        private int _totalEmbolofrazje;
        private int _totalCorrections;
        /// <summary>
        /// Holds only blocks, prolongations and repetitions, because AddDisfluency adds the other
        /// four kinds to their own counters alone. All seven category ratios still divide by this
        /// value.
        /// </summary>
        private int _totalDisfluences;
        /// <summary>
        /// The three longest durations seen, kept in descending order by AddDisfluencyTime;
        /// TimeSpan.Zero marks a slot that is still empty.
        /// </summary>
        private TimeSpan _disfluencyTime1;
        private TimeSpan _disfluencyTime2;
        private TimeSpan _disfluencyTime3;
        /// <summary>
        /// The constructor sets both to today's date at midnight, and nothing in this class
        /// compares them or derives the age from them.
        /// </summary>
        private DateTime _dob;
        private DateTime _dod;
        private int _ageYears;
        private int _ageMonths;

        #endregion

        #region Properties

        public int TotalSyllables
        {
            get => _totalSyllables;
            // Also announces the correct-syllable count and the two syllable-based ratios, since
            // each of them reads this field.
            set
            {
                _totalSyllables = value;
                OnPropertyChanged("TotalSyllables");
                OnPropertyChanged("TotalCorrectSyllables");
                OnPropertyChanged("CorrectSyllablesPercentage");
                OnPropertyChanged("DisfluencesPercentage");
            }
        }

        public int TotalBlocks
        {
            get => _totalBlocks;
            set
            {
                _totalBlocks = value;
                OnPropertyChanged("TotalBlocks");
                OnPropertyChanged("BlocksPercentage");
            }
        }

        public int TotalProlongations
        {
            get => _totalProlongations;
            set
            {
                _totalProlongations = value;
                OnPropertyChanged("TotalProlongations");
                OnPropertyChanged("ProlongationsPercentage");
            }
        }

        public int TotalRepetitions
        {
            get => _totalRepetitions;
            set
            {
                _totalRepetitions = value;
                OnPropertyChanged("TotalRepetitions");
                OnPropertyChanged("RepetitionsPercentage");
            }
        }

        public int TotalRepetitionsInMultiSyllable
        {
            get => _totalRepetitionsInMultiSyllable;
            set
            {
                _totalRepetitionsInMultiSyllable = value;
                OnPropertyChanged("TotalRepetitionsInMultiSyllable");
                OnPropertyChanged("RepetitionsInMultiSyllablePercentage");
            }
        }

        public int TotalInclusions
        {
            get => _totalInclusions;
            set
            {
                _totalInclusions = value;
                OnPropertyChanged("TotalInclusions");
                OnPropertyChanged("InclusionsPercentage");
            }
        }

        public int TotalEmbolofrazje
        {
            get => _totalEmbolofrazje;
            set
            {
                _totalEmbolofrazje = value;
                OnPropertyChanged("TotalEmbolofrazje");
                OnPropertyChanged("EmbolofrazjePercentage");
            }
        }

        public int TotalCorrections
        {
            get => _totalCorrections;
            set
            {
                _totalCorrections = value;
                OnPropertyChanged("TotalCorrections");
                OnPropertyChanged("CorrectionsPercentage");
            }
        }

        public int TotalDisfluences
        {
            get => _totalDisfluences;
            // Every ratio either divides by or subtracts this value, so all of them are announced
            // here.
            set
            {
                _totalDisfluences = value;
                OnPropertyChanged("TotalDisfluences");
                OnPropertyChanged("TotalCorrectSyllables");
                OnPropertyChanged("CorrectSyllablesPercentage");
                OnPropertyChanged("DisfluencesPercentage");
                OnPropertyChanged("BlocksPercentage");
                OnPropertyChanged("ProlongationsPercentage");
                OnPropertyChanged("RepetitionsPercentage");
                OnPropertyChanged("CorrectionsPercentage");
                OnPropertyChanged("RepetitionsInMultiSyllablePercentage");
                OnPropertyChanged("InclusionsPercentage");
                OnPropertyChanged("EmbolofrazjePercentage");
            }
        }

        // ReSharper disable once UnusedMember.Global
        public int TotalCorrectSyllables => _totalSyllables - _totalDisfluences;

        /// <summary>
        /// Returns a fraction, not a value multiplied by 100. For example, 200 syllables with 10
        /// disfluencies gives 190/200 = 0.95. Zero syllables returns 0 instead of dividing by zero.
        /// </summary>
        public double CorrectSyllablesPercentage
        {
            get
            {
                if (_totalSyllables != 0) return ((double) (_totalSyllables - _totalDisfluences)/_totalSyllables);
                return 0;
            }
        }

        public double DisfluencesPercentage
        {
            get
            {
                if (_totalSyllables != 0) return ((double) _totalDisfluences/_totalSyllables);
                return 0;
            }
        }

        /// <summary>
        /// The share of blocks among the counted disfluencies, as a fraction: 3 blocks out of 12
        /// gives 0.25. It returns 0 when no disfluency is counted, and the category ratios below
        /// work the same way.
        /// </summary>
        public double BlocksPercentage
        {
            get
            {
                if (_totalDisfluences != 0) return ((double) _totalBlocks/_totalDisfluences);
                return 0;
            }
        }

        public double ProlongationsPercentage
        {
            get
            {
                if (_totalDisfluences != 0) return ((double) _totalProlongations/_totalDisfluences);
                return 0;
            }
        }

        public double RepetitionsPercentage
        {
            get
            {
                if (_totalDisfluences != 0) return ((double) _totalRepetitions/_totalDisfluences);
                return 0;
            }
        }

        /// <summary>
        /// Inclusions never enter the denominator, so this ratio can exceed 1: 3 inclusions over 2
        /// counted disfluencies gives 1.5.
        /// </summary>
        public double InclusionsPercentage
        {
            get
            {
                if (_totalDisfluences != 0) return ((double) _totalInclusions/_totalDisfluences);
                return 0;
            }
        }

        public double CorrectionsPercentage
        {
            get
            {
                if (_totalDisfluences != 0) return ((double) _totalCorrections/_totalDisfluences);
                return 0;
            }
        }

        public double EmbolofrazjePercentage
        {
            get
            {
                if (_totalDisfluences != 0) return ((double) _totalEmbolofrazje/_totalDisfluences);
                return 0;
            }
        }

        public double RepetitionsInMultiSyllablePercentage // Powtórzenia ojednolite
        {
            get
            {
                if (_totalDisfluences != 0) return ((double) _totalRepetitionsInMultiSyllable/_totalDisfluences);
                return 0;
            }
        }

        public TimeSpan DisfluencyTime1
        {
            get => _disfluencyTime1;
            // Also announces the seconds text and the average, since both read this field. The
            // other two duration setters do the same for their own slots.
            set
            {
                _disfluencyTime1 = value;
                OnPropertyChanged("DisfluencyTime1");
                OnPropertyChanged("DisfluencyTime1Text");
                OnPropertyChanged("AvgDisfluencyDurationText");
            }
        }

        public TimeSpan DisfluencyTime2
        {
            get => _disfluencyTime2;
            set
            {
                _disfluencyTime2 = value;
                OnPropertyChanged("DisfluencyTime2");
                OnPropertyChanged("DisfluencyTime2Text");
                OnPropertyChanged("AvgDisfluencyDurationText");
            }
        }

        public TimeSpan DisfluencyTime3
        {
            get => _disfluencyTime3;
            set
            {
                _disfluencyTime3 = value;
                OnPropertyChanged("DisfluencyTime3");
                OnPropertyChanged("DisfluencyTime3Text");
                OnPropertyChanged("AvgDisfluencyDurationText");
            }
        }

        /// <summary>
        /// Seconds with three decimals, formatted with the current culture, so 1.5 s shows as 1.500
        /// or 1,500 depending on the locale.
        /// </summary>
        public string DisfluencyTime1Text => _disfluencyTime1.TotalSeconds.ToString("F3");
        public string DisfluencyTime2Text => _disfluencyTime2.TotalSeconds.ToString("F3");
        public string DisfluencyTime3Text => _disfluencyTime3.TotalSeconds.ToString("F3");

        /// <summary>
        /// Averages all three slots, empty ones included, by integer division of ticks. With only 3
        /// s recorded the result is 3/3, shown as 1.000 rather than 3.000.
        /// </summary>
        public string AvgDisfluencyDurationText
            =>
                new TimeSpan((_disfluencyTime1.Ticks + _disfluencyTime2.Ticks + _disfluencyTime3.Ticks)/3)
                    .TotalSeconds.ToString("F3");


        // ReSharper disable once InconsistentNaming
        public DateTime DOB
        {
            get => _dob;
            set
            {
                _dob = value;
                OnPropertyChanged("DOB");
            }
        }

        // ReSharper disable once InconsistentNaming
        public DateTime DOD
        {
            get => _dod;
            set
            {
                _dod = value;
                OnPropertyChanged("DOD");
            }
        }

        public int AgeYears
        {
            get => _ageYears;
            // Announces the combined Age text, which reads this field.
            set
            {
                _ageYears = value;
                OnPropertyChanged("Age");
            }
        }

        public int AgeMonths
        {
            get => _ageMonths;
            set
            {
                _ageMonths = value;
                OnPropertyChanged("Age");
            }
        }

        /// <summary>
        /// Formats the age as years;months, so 4 years and 7 months gives 4;7. Neither part is
        /// range-checked.
        /// </summary>
        public string Age => _ageYears + ";" + _ageMonths;

        #endregion

        /// <summary>
        /// Replaces the empty list from the field initializer with the fixed buckets. It then sets
        /// both dates to today's local date, dropping the time part by rebuilding each date from
        /// its year, month and day.
        /// </summary>
        public Analyzer()
        {
            _thresholds = InitializeThresholds();
            _dob = DateTime.Now;
            _dob = new DateTime(_dob.Year, _dob.Month, _dob.Day);
            _dod = DateTime.Now;
            _dod = new DateTime(_dod.Year, _dod.Month, _dod.Day);
        }


        /// <summary>
        ///     Initializes thresholds.
        /// </summary>
        protected IList<double> InitializeThresholds()
        {
            // Upper bounds in seconds. GetThresholdForTime relies on them being ascending, and any
            // duration at or past the last bound falls into the 60s+ label.
            return new List<double> {0.5, 1, 2, 3, 5, 10, 30, 60};
        }

        /// <summary>
        /// Inserts the duration into the descending top three and shifts lower slots down. A value
        /// equal to a slot it would displace, or not above the third slot, is dropped. Example:
        /// slots 2, 1, 0.5 and input 1.5 give 2, 1.5, 1.
        /// </summary>
        internal void AddDisfluencyTime(TimeSpan disfluencyTime)
        {
            if (disfluencyTime > _disfluencyTime1)
            {
                // Slot 3 is written first so each shifted value is read before its own slot
                // changes. Writing slot 1 first would copy the new value into slot 2 as well.
                DisfluencyTime3 = _disfluencyTime2;
                DisfluencyTime2 = _disfluencyTime1;
                DisfluencyTime1 = disfluencyTime;
            }
            else if (disfluencyTime > _disfluencyTime2)
            {
                DisfluencyTime3 = _disfluencyTime2;
                DisfluencyTime2 = disfluencyTime;
            }
            else if (disfluencyTime > _disfluencyTime3)
            {
                DisfluencyTime3 = disfluencyTime;
            }
        }

        internal void AddSyllable()
        {
            // Goes through the property so the syllable-based ratios are announced.
            TotalSyllables++;
        }

        /// <summary>
        /// Tests each flag separately, so a combined value such as Block with Repetition raises
        /// both counters and adds two to the total. A value with none of the seven flags changes
        /// nothing.
        /// </summary>
        internal void AddDisfluency(DisfluencyTypes disfluency)
        {
            if ((disfluency & DisfluencyTypes.Block) == DisfluencyTypes.Block)
            {
                TotalBlocks++;
                TotalDisfluences++;
            }
            if ((disfluency & DisfluencyTypes.Prolongation) == DisfluencyTypes.Prolongation)
            {
                TotalProlongations++;
                TotalDisfluences++;
            }
            if ((disfluency & DisfluencyTypes.Repetition) == DisfluencyTypes.Repetition)
            {
                TotalRepetitions++;
                TotalDisfluences++;
            }
            if ((disfluency & DisfluencyTypes.RepetitionInMultiSyllable) == DisfluencyTypes.RepetitionInMultiSyllable)
            {
                TotalRepetitionsInMultiSyllable++;
            }
            if ((disfluency & DisfluencyTypes.Inclusion) == DisfluencyTypes.Inclusion)
            {
                TotalInclusions++;
            }
            if ((disfluency & DisfluencyTypes.Embolofrazja) == DisfluencyTypes.Embolofrazja)
            {
                TotalEmbolofrazje++;
            }
            if ((disfluency & DisfluencyTypes.Correction) == DisfluencyTypes.Correction)
            {
                TotalCorrections++;
            }
        }

        /// <summary>
        /// Lowers only the total, never below zero; the category counters stay as they are.
        /// </summary>
        internal void SubstractDisfluency()
        {
            if (TotalDisfluences > 0) TotalDisfluences--;
        }

        /// <summary>
        /// Mirrors AddDisfluency: each set flag lowers its counter only if the counter is above
        /// zero. The total drops only for the three kinds that AddDisfluency adds to it, so
        /// removing a kind that was never counted changes neither value.
        /// </summary>
        internal void SubstractDisfluency(DisfluencyTypes disfluency)
        {
            if ((disfluency & DisfluencyTypes.Block) == DisfluencyTypes.Block && TotalBlocks > 0)
            {
                TotalBlocks--;
                SubstractDisfluency();
            }
            if ((disfluency & DisfluencyTypes.Prolongation) == DisfluencyTypes.Prolongation && TotalProlongations > 0)
            {
                TotalProlongations--;
                SubstractDisfluency();
            }
            if ((disfluency & DisfluencyTypes.Repetition) == DisfluencyTypes.Repetition && TotalRepetitions > 0)
            {
                TotalRepetitions--;
                SubstractDisfluency();
            }
            if ((disfluency & DisfluencyTypes.RepetitionInMultiSyllable) == DisfluencyTypes.RepetitionInMultiSyllable &&
                TotalRepetitionsInMultiSyllable > 0)
            {
                TotalRepetitionsInMultiSyllable--;
            }
            if ((disfluency & DisfluencyTypes.Inclusion) == DisfluencyTypes.Inclusion && TotalInclusions > 0)
            {
                TotalInclusions--;
            }
            if ((disfluency & DisfluencyTypes.Embolofrazja) == DisfluencyTypes.Embolofrazja && TotalEmbolofrazje > 0)
            {
                TotalEmbolofrazje--;
            }
            if ((disfluency & DisfluencyTypes.Correction) == DisfluencyTypes.Correction && TotalCorrections > 0)
            {
                TotalCorrections--;
            }
        }

        internal void SubstractSyllable()
        {
            // Zero is the floor, so further calls at zero do nothing.
            if (TotalSyllables > 0) TotalSyllables--;
        }

        /// <summary>
        /// Returns the bucket from the previous bound up to the first bound strictly greater than
        /// the duration. For example, 2.5 s gives &lt;2-3&gt; sekund, exactly 2 s also gives
        /// &lt;2-3&gt; sekund, and 0.2 s gives &lt;0-0.5&gt; sekund. Any duration of 60 s or more
        /// keeps the 60s+ default, and bounds are turned into text with the current culture.
        /// </summary>
        internal string GetThresholdForTime(TimeSpan disfluencyTime)
        {
            var threshold = "60s+";
            for (var i = 0; i < _thresholds.Count; i++)
            {
                if (_thresholds[i] > disfluencyTime.TotalSeconds)
                {
                    if (i == 0)
                    {
                        threshold = "<0-" + _thresholds[i] + "> sekund";
                        break;
                    }
                    threshold = "<" + _thresholds[i - 1] + "-" + _thresholds[i] + "> sekund";
                    break;
                }
            }
            return threshold;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Private backing delegate for the explicitly implemented interface event.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChangedEvent;

        /// <summary>
        /// Raises the event with the exact name passed. The names are string literals, so renaming
        /// a property means updating every string that refers to it.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
                var handler =
                    _propertyChangedEvent; // For proper thread-safety we have to copy out delegate to a temporary variable
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// An explicit implementation, so subscribers must attach through an INotifyPropertyChanged
        /// reference; Analyzer exposes no public PropertyChanged member.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChangedEvent += value; }
            remove { _propertyChangedEvent -= value; }
        }

        #endregion
    }
}
