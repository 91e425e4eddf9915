/*
 * Keeps the filter state of the staff list as bindable properties, each raising change
 * notification through SetProperty, and reads and stores it through the user settings base under
 * one fixed key. StaffListModelView creates and loads it, then reads TextFilter, UseLike,
 * ShowDeleted, Speciality and Department when it builds its query.
 */
namespace BridaZa.Authentication.Features.Staffs.ViewModels
{
	using System.Collections.Generic;
	using System.ComponentModel;

	using BridaZa.Authentication.Users;
	using BridaZa.Stuff.Features.Lists.Interfaces;
	using BridaZa.Stuff.Providers.Users;

	public class StaffListFilterModelView : UserSettingsReader, IListFilter, INotifyPropertyChanged
	{
		/// <summary>
		/// Settings key passed to the base reader, so every instance shares one stored filter.
		/// </summary>
		private const string USER_FILTER = "StaffListFilter";

		/// <summary>
		/// An empty or all-space text adds no name conditions, because the query builder splits it
		/// with RemoveEmptyEntries.
		/// </summary>
		private string filtrText = string.Empty;
		/// <summary>
		/// A value of -1 adds no department condition, since the query builder filters only on
		/// values of 0 or more; speciality works the same way.
		/// </summary>
		private int department = -1;
		private int status = -1;
		private int speciality = -1;
		private int position = -1;
		private int limitSearch = -1;
		private double delay = 500;
		private bool useLike;
		private bool showDeleted;

		public double Delay
		{
			get => this.delay;
			set => this.SetProperty(ref this.delay, value);
		}
		public int Status
		{
			get => this.status;
			set => this.SetProperty(ref this.status, value);
		}
		public int LimitSearch
		{
			get => this.limitSearch;
			set => this.SetProperty(ref this.limitSearch, value);
		}
		public IEnumerable<Stuff.Defaults.FilterLimitSearch> LimitSearchCollection => BridaZa.Stuff.Defaults.FilterLimitSearch.GetFilterLimitSearchCollection;
		public int Speciality
		{
			get => this.speciality;
			set => this.SetProperty(ref this.speciality, value);
		}
		public int Position
		{
			get => this.position;
			set => this.SetProperty(ref this.position, value);
		}
		public int Department
		{
			get => this.department;
			set => this.SetProperty(ref this.department, value);
		}
		public bool ShowDeleted
		{
			get => this.showDeleted;
			set => this.SetProperty(ref this.showDeleted, value);
		}
		public bool UseLike
		{
			get => this.useLike;
			set => this.SetProperty(ref this.useLike, value);
		}
		public string TextFilter
		{
			get => this.filtrText;
			set => this.SetProperty(ref this.filtrText, value);
		}

        public StaffListFilterModelView(IUserSetting setting) : base(setting, USER_FILTER)
        {
        }
    }


}
