/*
 * Computes an age from a birth date and a study date as days, months and years, using 30-day
 * months and 12-month years. While that age is under three years, it also computes a corrected age
 * by subtracting a number of missing days. The dates can be set whole, through BirdDate, StudyDate
 * or SetDates, or one part at a time through the Day, Month and Year properties, which rebuild the
 * DateTime. Every path ends in ObliczWiek. It zeroes the ages and sets Error when a date is
 * missing or the dates are reversed, and otherwise calls ObliczSkorygowany, which also rebuilds
 * the "years;months" strings. Each change is announced through INotifyPropertyChanged, including
 * dependent computed properties, so bound views stay current.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DalbeBex.Common
{
  public class WiekMetrykalny : INotifyPropertyChanged
  {
    /// <summary>
    /// Property names exposed as strings so callers can match PropertyChanged notifications for the
    /// two dates.
    /// </summary>
    public static string BIRD_DATE = nameof (BirdDate);
    public static string STUDY_DATE = nameof (StudyDate);
    /// <summary>
    /// Messages shown through Error; the methods below assign the same texts as literals.
    /// </summary>
    private const string NoCorrectDate = "Wprowadzona data jest błędna.";
    private const string NoDate = "Data jest pusta.";
    private const string DateBirdIsAfterOfDateStudy = "Data badania jest wcześniejsza niż data urodzenia.";
    /// <summary>
    /// Threshold whose Year and Month feed IsShowWiekSkorygowany.
    /// </summary>
    private ShowDaneWymaganeWiek _showWiekMetrykalny;
    private DateTime? _birdDate;
    private DateTime? _studyDate;
    /// <summary>
    /// Date parts mirror the nullable dates; -1 marks a missing or rejected part.
    /// </summary>
    private int _birdDateDay;
    private int _birdDateMonth;
    private int _birdDateYear;
    private int _studyDateDay;
    private int _studyDateMonth;
    private int _studyDateYear;
    /// <summary>
    /// In both arrays index 0 holds days, 1 months and 2 years.
    /// </summary>
    private readonly int[] _wiekMetrykalny = new int[3];
    private readonly int[] _wiekSkorygowany = new int[3];
    /// <summary>
    /// After any assignment through MissingDays this is a multiple of 7 between 0 and 280.
    /// </summary>
    private int _wsMissingDays;
    private string _error;
    private string _wiekMetrykalnyStr;
    private string _wiekSkorygowanyStr;

    public event PropertyChangedEventHandler PropertyChanged;

    public ShowDaneWymaganeWiek ShowWiekMetrykalny
    {
      get => this._showWiekMetrykalny;
      set
      {
        // A new threshold can change IsShowWiekSkorygowany, so that property is announced as well.
        if (object.Equals(this._showWiekMetrykalny, value))
          return;
        this._showWiekMetrykalny = value;
        this.RaisePropertyChanged("IsShowWiekSkorygowany");
        this.RaisePropertyChanged(nameof (ShowWiekMetrykalny));
      }
    }

    public bool IsShowWiekSkorygowany
    {
      get
      {
        // Both sides are flattened to days with 12-month years and 31-day months. For example, age
        // 1y 2m 5d gives (12+2)*31+5 = 439 and a threshold of 2y 0m gives 24*31 = 744, so the
        // result is true. With no threshold it is false.
        return this.ShowWiekMetrykalny != null && (this.WiekMetrykalnyRok * 12 + this.WiekMetrykalnyMiesiac) * 31 + this.WiekMetrykalnyDzien < (this.ShowWiekMetrykalny.Year * 12 + this.ShowWiekMetrykalny.Month) * 31;
      }
    }

    public int WiekMetrykalnyDzien
    {
      get => this._wiekMetrykalny[0];
      private set
      {
        if (this.WiekMetrykalnyDzien == value)
          return;
        if (this._wiekMetrykalny[0] != value)
        {
          this._wiekMetrykalny[0] = value;
          this.RaisePropertyChanged(nameof (WiekMetrykalnyDzien));
        }
        // IsShowWiekSkorygowany depends on all three age parts, so every real change to one part
        // re-announces it.
        this.RaisePropertyChanged("IsShowWiekSkorygowany");
      }
    }

    public int WiekMetrykalnyMiesiac
    {
      get => this._wiekMetrykalny[1];
      private set
      {
        if (this.WiekMetrykalnyMiesiac == value)
          return;
        if (this._wiekMetrykalny[1] != value)
        {
          this._wiekMetrykalny[1] = value;
          this.RaisePropertyChanged(nameof (WiekMetrykalnyMiesiac));
        }
        this.RaisePropertyChanged("IsShowWiekSkorygowany");
      }
    }

    public int WiekMetrykalnyRok
    {
      get => this._wiekMetrykalny[2];
      private set
      {
        if (this.WiekMetrykalnyRok == value)
          return;
        if (this._wiekMetrykalny[2] != value)
        {
          this._wiekMetrykalny[2] = value;
          this.RaisePropertyChanged(nameof (WiekMetrykalnyRok));
        }
        this.RaisePropertyChanged("IsShowWiekSkorygowany");
      }
    }

    public int WiekSkorygowanyDzien
    {
      get => this._wiekSkorygowany[0];
      private set
      {
        if (this.WiekSkorygowanyDzien == value)
          return;
        if (this._wiekSkorygowany[0] != value)
        {
          this._wiekSkorygowany[0] = value;
          this.RaisePropertyChanged(nameof (WiekSkorygowanyDzien));
        }
        // Each change to a corrected-age part re-announces WiekSkorygowanyWMiesiąch, which is
        // derived from all three parts.
        this.RaisePropertyChanged("WiekSkorygowanyWMiesiąch");
      }
    }

    public int WiekSkorygowanyMiesiac
    {
      get => this._wiekSkorygowany[1];
      private set
      {
        if (this.WiekSkorygowanyMiesiac == value)
          return;
        if (this._wiekSkorygowany[1] != value)
        {
          this._wiekSkorygowany[1] = value;
          this.RaisePropertyChanged(nameof (WiekSkorygowanyMiesiac));
        }
        this.RaisePropertyChanged("WiekSkorygowanyWMiesiąch");
      }
    }

    public int WiekSkorygowanyRok
    {
      get => this._wiekSkorygowany[2];
      private set
      {
        if (this.WiekSkorygowanyRok == value)
          return;
        if (this._wiekSkorygowany[2] != value)
        {
          this._wiekSkorygowany[2] = value;
          this.RaisePropertyChanged(nameof (WiekSkorygowanyRok));
        }
        this.RaisePropertyChanged("WiekSkorygowanyWMiesiąch");
      }
    }

    public int WiekSkorygowanyWMiesiąch
    {
      get
      {
        // Returns 1 when the combined corrected parts are positive and 0 otherwise; e.g. 0y 0m 3d
        // gives 0*12+0+3 = 3 > 0, so the result is 1.
        return this.WiekSkorygowanyRok * 12 + this.WiekSkorygowanyMiesiac + this.WiekSkorygowanyDzien > 0 ? 1 : 0;
      }
    }

    public string Error
    {
      get => this._error;
      private set
      {
        // Only a different text is stored and announced; ObliczWiek clears the text first, so
        // setting a message again still raises the event.
        if (!(this._error != value))
          return;
        this._error = value;
        this.RaisePropertyChanged(nameof (Error));
      }
    }

    public WiekMetrykalny()
    {
    }

    /// <summary>
    /// The setters already recompute, but if both dates are null they return early, so this call is
    /// what sets the "empty date" error.
    /// </summary>
    public WiekMetrykalny(DateTime? birdDate, DateTime? studyDate)
    {
      this.BirdDate = birdDate;
      this.StudyDate = studyDate;
      this.ObliczWiek();
    }

    /// <summary>
    /// MissingDays is set first so the recomputations triggered by the date setters already use it.
    /// A default of 0 means no correction.
    /// </summary>
    public void SetDates(DateTime? bird, DateTime? study = null, int iloscDni = 0)
    {
      this.MissingDays = iloscDni;
      this.StudyDate = study;
      this.BirdDate = bird;
      this.ObliczWiek();
    }

    /// <summary>
    /// Handles an edit of one birth-date part. A value below 1 stores -1 and clears the date; the
    /// out argument is the part's own field, so the new value is in place before the three parts
    /// are recombined.
    /// </summary>
    private void ValidateBirdData(int value, out int birdDateElem, string birdHandler)
    {
      if (value < 1)
      {
        birdDateElem = -1;
        this._birdDate = new DateTime?();
      }
      else
        birdDateElem = value;
      // A -1 part, or an impossible combination such as day 31 with month 2, makes the DateTime
      // constructor throw, which leaves the date null.
      this.CanParseNewDate(this._birdDateYear, this._birdDateMonth, this._birdDateDay, out this._birdDate);
      this.RaisePropertyChanged(birdHandler);
      this.RaisePropertyChanged(WiekMetrykalny.BIRD_DATE);
      // Non-positive input sets the error again, after the recomputation inside CanParseNewDate.
      if (value >= 1)
        return;
      this.Error = "Wprowadzona data jest błędna.";
    }

    /// <summary>
    /// Same flow as ValidateBirdData, applied to the study-date parts.
    /// </summary>
    private void ValidateStudyData(int value, out int studyDateElem, string studyHandler)
    {
      if (value < 1)
      {
        studyDateElem = -1;
        this._studyDate = new DateTime?();
      }
      else
        studyDateElem = value;
      this.CanParseNewDate(this._studyDateYear, this._studyDateMonth, this._studyDateDay, out this._studyDate);
      this.RaisePropertyChanged(studyHandler);
      this.RaisePropertyChanged(WiekMetrykalny.STUDY_DATE);
      if (value >= 1)
        return;
      this.Error = "Wprowadzona data jest błędna.";
    }

    /// <summary>
    /// Builds the date, or nulls it when DateTime rejects the parts, for example month 13 or day 31
    /// in April. ObliczWiek runs in both cases. On failure Error is set afterwards, replacing
    /// whatever message ObliczWiek left.
    /// </summary>
    private bool CanParseNewDate(int year, int month, int day, out DateTime? date)
    {
      try
      {
        date = new DateTime?(new DateTime(year, month, day));
      }
      catch (ArgumentOutOfRangeException ex)
      {
        date = new DateTime?();
        this.ObliczWiek();
        this.Error = "Wprowadzona data jest błędna.";
        return false;
      }
      this.ObliczWiek();
      return true;
    }

    public DateTime? BirdDate
    {
      get => this._birdDate;
      set
      {
        if (this._birdDate.Equals(value))
          return;
        // Snapshot of the old parts (-1 when null), used to decide which part notifications to
        // raise.
        int[] numArray1;
        if (this._birdDate.HasValue)
          numArray1 = new int[3]
          {
            this._birdDate.Value.Day,
            this._birdDate.Value.Month,
            this._birdDate.Value.Year
          };
        else
          numArray1 = new int[3] { -1, -1, -1 };
        int[] numArray2 = numArray1;
        this._birdDate = value;
        if (this._birdDate.HasValue)
        {
          this._birdDateDay = this._birdDate.Value.Day;
          this._birdDateMonth = this._birdDate.Value.Month;
          this._birdDateYear = this._birdDate.Value.Year;
        }
        else
        {
          this._birdDateDay = -1;
          this._birdDateMonth = -1;
          this._birdDateYear = -1;
        }
        // Recomputes before notifying, so listeners reacting to BirdDate already see the new age.
        this.ObliczWiek();
        // A new value on the same calendar day but at another time of day keeps every part equal,
        // so no notification is raised.
        if (this._birdDateDay == numArray2[0] && this._birdDateMonth == numArray2[1] && this._birdDateYear == numArray2[2])
          return;
        if (this._birdDateDay != numArray2[0])
          this.RaisePropertyChanged("BirdDateDay");
        if (this._birdDateMonth != numArray2[1])
          this.RaisePropertyChanged("BirdDateMonth");
        if (this._birdDateYear != numArray2[2])
          this.RaisePropertyChanged("BirdDateYear");
        this.RaisePropertyChanged(nameof (BirdDate));
        this.RaisePropertyChanged(nameof (BirdDate));
      }
    }

    public int BirdDateDay
    {
      get => this._birdDateDay;
      set
      {
        if (this._birdDateDay == value)
          return;
        // ValidateBirdData writes the new value, or -1, straight into the field through out.
        this.ValidateBirdData(value, out this._birdDateDay, nameof (BirdDateDay));
        this.RaisePropertyChanged(nameof (BirdDateDay));
      }
    }

    public int BirdDateMonth
    {
      get => this._birdDateMonth;
      set
      {
        if (this._birdDateMonth == value)
          return;
        this.ValidateBirdData(value, out this._birdDateMonth, nameof (BirdDateMonth));
        this.RaisePropertyChanged(nameof (BirdDateMonth));
      }
    }

    public int BirdDateYear
    {
      get => this._birdDateYear;
      set
      {
        if (this._birdDateYear == value)
          return;
        this.ValidateBirdData(value, out this._birdDateYear, nameof (BirdDateYear));
        this.RaisePropertyChanged(nameof (BirdDateYear));
      }
    }

    public DateTime? StudyDate
    {
      get => this._studyDate;
      set
      {
        // Mirrors BirdDate: an equal value does nothing, otherwise the parts are refreshed, the
        // age is recomputed and the changed parts are announced.
        if (this._studyDate.Equals(value))
          return;
        int[] numArray1;
        if (this._studyDate.HasValue)
          numArray1 = new int[3]
          {
            this._studyDate.Value.Day,
            this._studyDate.Value.Month,
            this._studyDate.Value.Year
          };
        else
          numArray1 = new int[3] { -1, -1, -1 };
        int[] numArray2 = numArray1;
        this._studyDate = value;
        if (this._studyDate.HasValue)
        {
          this._studyDateDay = this._studyDate.Value.Day;
          this._studyDateMonth = this._studyDate.Value.Month;
          this._studyDateYear = this._studyDate.Value.Year;
        }
        else
        {
          this._studyDateDay = -1;
          this._studyDateMonth = -1;
          this._studyDateYear = -1;
        }
        this.ObliczWiek();
        if (this._studyDateDay == numArray2[0] && this._studyDateMonth == numArray2[1] && this._studyDateYear == numArray2[2])
          return;
        if (this._studyDateDay != numArray2[0])
          this.RaisePropertyChanged("StudyDateDay");
        if (this._studyDateMonth != numArray2[1])
          this.RaisePropertyChanged("StudyDateMonth");
        if (this._studyDateYear != numArray2[2])
          this.RaisePropertyChanged("StudyDateYear");
        this.RaisePropertyChanged(nameof (StudyDate));
      }
    }

    public int StudyDateDay
    {
      get => this._studyDateDay;
      set
      {
        if (this._studyDateDay == value)
          return;
        this.ValidateStudyData(value, out this._studyDateDay, nameof (StudyDateDay));
        this.RaisePropertyChanged(nameof (StudyDateDay));
      }
    }

    public int StudyDateMonth
    {
      get => this._studyDateMonth;
      set
      {
        if (this._studyDateMonth == value)
          return;
        this.ValidateStudyData(value, out this._studyDateMonth, nameof (StudyDateMonth));
        this.RaisePropertyChanged(nameof (StudyDateMonth));
      }
    }

    public int StudyDateYear
    {
      get => this._studyDateYear;
      set
      {
        if (this._studyDateYear == value)
          return;
        this.ValidateStudyData(value, out this._studyDateYear, nameof (StudyDateYear));
        this.RaisePropertyChanged(nameof (StudyDateYear));
      }
    }

    public int MissingDays
    {
      get => this._wsMissingDays;
      set
      {
        if (this._wsMissingDays == value)
          return;
        // Caps at 280, then truncates to a multiple of 7 toward zero. For example, 100 becomes 100
        // - 2 = 98 and 300 becomes 280. The value -10 gives -10 - (-3) = -7, which is below zero
        // and is stored as 0.
        int num = Math.Min(280, value);
        int val1 = num - num % 7;
        if (val1 < 0)
        {
          this._wsMissingDays = 0;
          this.RaisePropertyChanged(nameof (MissingDays));
        }
        else
        {
          this._wsMissingDays = val1;
          this.RaisePropertyChanged(nameof (MissingDays));
        }
        // Only the corrected age depends on missing days, so the chronological age is not
        // recomputed.
        this.ObliczSkorygowany();
      }
    }

    public string WiekMetrykalnyStr
    {
      get => this._wiekMetrykalnyStr;
      private set
      {
        if (value == this._wiekMetrykalnyStr)
          return;
        this._wiekMetrykalnyStr = value;
        this.RaisePropertyChanged(nameof (WiekMetrykalnyStr));
      }
    }

    public string WiekSkorygowanyStr
    {
      get => this._wiekSkorygowanyStr;
      private set
      {
        if (value == this._wiekSkorygowanyStr)
          return;
        this._wiekSkorygowanyStr = value;
        // WiekSkorygowanyStr and WiekLongStr share one backing field, so setting either announces
        // both names.
        this.RaisePropertyChanged("WiekLongStr");
        this.RaisePropertyChanged(nameof (WiekSkorygowanyStr));
      }
    }

    public string WiekLongStr
    {
      get => this._wiekSkorygowanyStr;
      private set
      {
        if (value == this._wiekSkorygowanyStr)
          return;
        this._wiekSkorygowanyStr = value;
        this.RaisePropertyChanged(nameof (WiekLongStr));
        this.RaisePropertyChanged(nameof (WiekSkorygowanyStr));
      }
    }

    private void PrepareWiekStr()
    {
      // The strings hold years and months separated by ';' and leave days out; e.g. 1 year 4
      // months becomes "1;4".
      this.WiekMetrykalnyStr = this.WiekMetrykalnyRok.ToString() + ";" + this.WiekMetrykalnyMiesiac.ToString();
      this.WiekSkorygowanyStr = this.WiekSkorygowanyRok.ToString() + ";" + this.WiekSkorygowanyMiesiac.ToString();
    }

    private void ResetWiek()
    {
      // Assigned through the setters so bindings see the zeros and dependent properties are
      // announced.
      this.WiekMetrykalnyDzien = 0;
      this.WiekMetrykalnyMiesiac = 0;
      this.WiekMetrykalnyRok = 0;
      this.WiekSkorygowanyDzien = 0;
      this.WiekSkorygowanyMiesiac = 0;
      this.WiekSkorygowanyRok = 0;
      this.PrepareWiekStr();
    }

    private void ObliczWiek()
    {
      // Cleared first so a successful calculation leaves no earlier message behind.
      this.Error = "";
      if (!this._birdDate.HasValue || !this._studyDate.HasValue)
      {
        this.ResetWiek();
        this.Error = "Data jest pusta.";
      }
      else
      {
        // DateTime.Compare includes the time of day, so on the same calendar day a later birth
        // time counts as reversed.
        if (DateTime.Compare(this._birdDate.Value, this._studyDate.Value) > 0)
        {
          this.ResetWiek();
          this.Error = "Data badania jest wcześniejsza niż data urodzenia.";
          return;
        }
        int[] numArray1 = new int[3]
        {
          this._birdDate.Value.Day,
          this._birdDate.Value.Month,
          this._birdDate.Value.Year
        };
        int[] numArray2 = new int[3]
        {
          this._studyDate.Value.Day,
          this._studyDate.Value.Month,
          this._studyDate.Value.Year
        };
        // Borrowing treats every month as 30 days. For example, birth 20 Jan 2020 and study 5 Mar
        // 2021: 5 < 20 gives 35 days and month 2; 2 is not below 1; the differences are 15, 1 and
        // 1, so the age is 1y 1m 15d.
        if (numArray2[0] < numArray1[0])
        {
          numArray2[0] += 30;
          --numArray2[1];
        }
        if (numArray2[1] < numArray1[1])
        {
          numArray2[1] += 12;
          --numArray2[2];
        }
        int[] elements = new int[3]
        {
          numArray2[0] - numArray1[0],
          numArray2[1] - numArray1[1],
          numArray2[2] - numArray1[2]
        };
        // A day difference can reach 30, for example from the 1st to the 31st. It is then carried
        // into a month, and 12 months are carried into a year.
        if (elements[0] >= 30)
        {
          elements[0] -= 30;
          ++elements[1];
          if (elements[1] >= 12)
          {
            elements[1] -= 12;
            ++elements[2];
          }
        }
        this.WiekMetrykalnyDzien = elements[0];
        this.WiekMetrykalnyMiesiac = elements[1];
        this.WiekMetrykalnyRok = elements[2];
        this.ObliczSkorygowany();
      }
    }

    private void ObliczSkorygowany()
    {
      int[] numArray1 = new int[3]
      {
        this.WiekMetrykalnyDzien,
        this.WiekMetrykalnyMiesiac,
        this.WiekMetrykalnyRok
      };
      // From three years of age on, the corrected age simply equals the chronological age.
      if (this.WiekMetrykalnyRok >= 3)
      {
        this.WiekSkorygowanyDzien = this.WiekMetrykalnyDzien;
        this.WiekSkorygowanyMiesiac = this.WiekMetrykalnyMiesiac;
        this.WiekSkorygowanyRok = this.WiekMetrykalnyRok;
        this.PrepareWiekStr();
        return;
      }
      // Missing days are split into 30-day months and a remainder; e.g. 98 gives 3 months and 8
      // days. Years are carried only above 12 months, which the 280 cap keeps from happening.
      int num1 = this._wsMissingDays / 30;
      int num2 = this._wsMissingDays - num1 * 30;
      int num3 = 0;
      if (num1 > 12)
      {
        num3 = num1 / 12;
        num1 -= num3 * 12;
      }
      int[] numArray2 = new int[3]
      {
        num2,
        num1,
        num3
      };
      // Uses the same borrowing as ObliczWiek. For example, age 0y 5m 3d minus 3m 8d: 3 < 8 gives
      // 33 days and 4 months; the result is 25 days, 1 month and 0 years.
      if (numArray1[0] < numArray2[0])
      {
        numArray1[0] += 30;
        --numArray1[1];
      }
      if (numArray1[1] < numArray2[1])
      {
        numArray1[1] += 12;
        --numArray1[2];
      }
      int[] numArray3 = new int[3]
      {
        numArray1[0] - numArray2[0],
        numArray1[1] - numArray2[1],
        numArray1[2] - numArray2[2]
      };
      // When the missing time exceeds the age, every part is set to zero. For example, 0y 2m 0d
      // minus 3m 8d borrows to 30 days and 1 month, then 14 months and -1 year; the negative year
      // sends all parts to zero.
      if (numArray3[0] < 0 || numArray3[1] < 0 || numArray3[2] < 0)
      {
        numArray3[0] = 0;
        numArray3[1] = 0;
        numArray3[2] = 0;
      }
      this.WiekSkorygowanyDzien = numArray3[0];
      this.WiekSkorygowanyMiesiac = numArray3[1];
      this.WiekSkorygowanyRok = numArray3[2];
      this.PrepareWiekStr();
    }

    public void RaisePropertyChanged(string name)
    {
      // The handler is copied to a local first, so an unsubscribe between the null check and the
      // call cannot leave a null delegate to invoke.
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged(this, new PropertyChangedEventArgs(name));
    }
  }
}
