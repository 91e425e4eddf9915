using System;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.Documents.Features.ListOfDocuments.ViewModels
{
    /// <summary>
    /// Filter of a list of documents, kept in the user's setting named by the list: status, type,
    /// and the time interval (EnumTimeIntervalStudyList) or the range of dates the user gives.
    /// </summary>
    public class ListOfDocumentFilterViewModel : ListViewFilterViewModel
    {
        private System.Windows.Visibility showTextFilterField = System.Windows.Visibility.Visible;

        protected IDatabaseProvider DatabaseProvider { get; }
        /// <summary>The text filter is hidden in a window of one patient.</summary>
        public System.Windows.Visibility ShowTextFilterField { get => showTextFilterField; set => SetProperty(ref showTextFilterField, value); }

        public string StudySearchDocumentStatus { get => GetProperty<string>(); set => SetProperty(value); }
        public string StudySearchDocumentType { get => GetProperty<string>(); set => SetProperty(value); }
        public int StudyListDateInterval { get => GetProperty<int>(); set => SetProperty(value); }
        /// <summary>
        /// The school year (from 1 September of this year) the list is limited to; choosing another
        /// switches the list to it (the current-year interval), as the main list does.
        /// </summary>
        public int SchoolYear
        {
            get => GetProperty<int>();
            set
            {
                if (value == SchoolYear)
                    return;
                SetProperty(value);
                StudyListDateInterval = (int)EnumTimeIntervalStudyList.CurYear;
            }
        }
        public DateTime? StudySearchDateFrom
        {
            get => GetProperty<DateTime?>();
            set { SetProperty(value); if (value.HasValue) StudyListDateInterval = (int)EnumTimeIntervalStudyList.RangeDate; }
        }
        public DateTime? StudySearchDateTo
        {
            get => GetProperty<DateTime?>();
            set { SetProperty(value); if (value.HasValue) StudyListDateInterval = (int)EnumTimeIntervalStudyList.RangeDate; }
        }

        public ListOfDocumentFilterViewModel(string settingName, IUserSetting setting, IDatabaseProvider databaseProvider) : base(settingName, setting)
        {
            DatabaseProvider = databaseProvider;
        }

        public virtual void Initialize() { }

        /// <summary>
        /// The dates the list is limited to (either may be null: no bound): the school year chosen
        /// (1 September to 31 August, as the main list takes it; none for "any"), the last seven
        /// days, today, or the range given.
        /// </summary>
        public Tuple<DateTime?, DateTime?> GetDateRange()
        {
            var today = DateTime.Today;
            switch ((EnumTimeIntervalStudyList)StudyListDateInterval)
            {
                case EnumTimeIntervalStudyList.CurYear:
                    return SchoolYear > 0
                        ? Tuple.Create<DateTime?, DateTime?>(new DateTime(SchoolYear, 9, 1), new DateTime(SchoolYear + 1, 9, 1))
                        : Tuple.Create<DateTime?, DateTime?>(null, null);
                case EnumTimeIntervalStudyList.Week:
                    return Tuple.Create<DateTime?, DateTime?>(today.AddDays(-7), null);
                case EnumTimeIntervalStudyList.Day:
                    return Tuple.Create<DateTime?, DateTime?>(today, null);
                case EnumTimeIntervalStudyList.RangeDate:
                    return Tuple.Create(StudySearchDateFrom, StudySearchDateTo?.AddDays(1));
                default:
                    return Tuple.Create<DateTime?, DateTime?>(null, null);
            }
        }
    }
}
