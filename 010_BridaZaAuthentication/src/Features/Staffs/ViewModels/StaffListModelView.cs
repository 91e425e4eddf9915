/*
 * Backs the staff list: it builds a parameterised SELECT on uzytkownicy from the current filter
 * and fills a read-only observable list from the returned table. The base list view model runs the
 * prepared SqlCommand and SqlParameter and calls FillListFromDataTable with the result. The
 * constructor loads the department and speciality dictionaries and the grid columns, and
 * Initialize must run afterwards to create the filter and cache the preview and delete permissions
 * that the commands report. A double-click in the view or the preview command asks the controller
 * to open the chosen profile.
 */
namespace BridaZa.Authentication.Features.Staffs.ViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data;
	using System.Data.SqlClient;
	using System.Linq;
	using System.Threading;

	using DalbeBex.Common;
	using DalbeBex.Controls.Primitive;
	using DalbeBex.Services.SharedData.Control;

	using KDictionaries.DataSources;

	using BridaZa.Authentication.Controlers;
	using BridaZa.Authentication.Data;
	using BridaZa.Authentication.DataSetsTableAdapters;
	using BridaZa.Authentication.Features.Staffs.Models;
	using BridaZa.Authentication.Features.Staffs.Views;
	using BridaZa.Authentication.PropertyNames;
	using BridaZa.Authentication.Principal;
	using BridaZa.Stuff.Features.Lists.Calculate;
	using BridaZa.Stuff.Features.Lists.Interfaces;
	using BridaZa.Stuff.Features.Lists.ViewModels;
	using BridaZa.Stuff.Providers.Users;

	using Prism.Commands;

	using LanguageDict = DalbeBex.Resources.Lang.TextDict.LanguageDict;

	public class StaffListModelView : ListViewModel
	{
		private ObservableCollection<StaffListRecordModel> userList;
		private DockWindowStaffController controller;
		private StaffListRecordModel selectedUserList;

		/// <summary>
		/// Filled once in the constructor from the connection provider, each with an extra entry
		/// carrying the localized any-choice text.
		/// </summary>
		protected readonly Dictionary<int, string> departmentCollection;
		protected readonly Dictionary<int, string> specialityCollection;

		private bool canPreviewUser;
		private bool canDeleteUser;

		public StaffListRecordModel SelectedUserOnList
		{
			get => this.selectedUserList;
			set => this.SetProperty(ref this.selectedUserList, value);
		}
		public ReadOnlyObservableCollection<StaffListRecordModel> UserList { get; }
		public ReadOnlyDictionary<int, string> DepartmentCollection { get; }
		public ReadOnlyDictionary<int, string> SpecialityCollection { get; }

		/// <summary>
		/// Asks the provider for a connection on every read.
		/// </summary>
		public SqlConnection SqlConnection => this.controller.ConnectionProvider.GetConnection();
		public DelegateCommand<object> PreviewUserCommand { get; private set; }
		public DelegateCommand<object> DeleteUserCommand { get; private set; }
		/// <summary>
		/// Builds a fresh list on every call; headers are resource keys, and the last fixed
		/// 60-pixel column holds the row buttons.
		/// </summary>
		public static IEnumerable<GridViewColumnData> DefaultColumns
		{
			get
			{
			var result =
				new List<GridViewColumnData>
				{
					new GridViewColumnData { Header = "Imie", GridUnitType = System.Windows.GridUnitType.Star, Width = 1, CanSort = true, CanResize = true },
					new GridViewColumnData { Header = "Nazwisko", GridUnitType = System.Windows.GridUnitType.Star, Width = 1, CanSort = true, CanResize = true },
					new GridViewColumnData { Header = "Stanowisko", GridUnitType = System.Windows.GridUnitType.Star, Width = 1, CanSort = true, CanResize = true },
					new GridViewColumnData { Header = "Buttons", GridUnitType = System.Windows.GridUnitType.Pixel, Width = 60 , CanSort = false, CanResize = false }
				};

				foreach (var item in result)
				{
					// Looks up each header under the staffs prefix plus "Columns.", for example
					// the key Imie becomes the localized first-name title.
					item.HeaderText = LanguageDict.GetTextPath(Resources.Language.ResourcesPrefix.LANGUAGE_PREFIX_STAFFS + "Columns.", item.Header?.ToString());
				}

				return result;
			}
		}

		/// <summary>
		/// The base receives the principal's identity, so the principal's Identity must implement
		/// IUserIdentity or the cast throws.
		/// </summary>
		public StaffListModelView(DockWindowStaffController staffController, UserPrincipal userPrincipal) : base((IUserIdentity)userPrincipal.Identity)
        {
			this.controller = staffController;
			this.userList = new ObservableCollection<StaffListRecordModel>();
			this.UserList = new ReadOnlyObservableCollection<StaffListRecordModel>(this.userList);
			this.PreviewUserCommand = new DelegateCommand<object>(this.PreviewUserExecute, this.CanPreviewUser);
			this.DeleteUserCommand = new DelegateCommand<object>(this. DeleteUserExecute, this.CanDeleteUser);


			var emptyCollection = LanguageDict.GetText("txt.BridaZa.Stuff.AnyChoice");
			this.departmentCollection = Dictionaries.CreatePatientGroupDictionary(controller.ConnectionProvider, emptyCollection);
			this.specialityCollection = Dictionaries.CreateSpecialityDictionary(controller.ConnectionProvider, emptyCollection);

			this.columnNames.AddRange(DefaultColumns);
			// The settings key depends on the hash of the localized headers joined with ", ", so a
			// change of language or column titles yields a different stored sort and layout.
			this.settingsColumnConfiguration = "ListStaffSort" + UniversalFunctions.GetHashRS(string.Join(", ", this.columnNames.Select(x => x.HeaderText)));
			base.ColumnsCollection = new ReadOnlyObservableCollection<GridViewColumnData>(this.columnNames);
			this.DepartmentCollection = new ReadOnlyDictionary<int, string>(this.departmentCollection);
			this.SpecialityCollection = new ReadOnlyDictionary<int, string>(this.specialityCollection);
		}

        /// <summary>
        /// The filter is created here rather than in the constructor, so PrepareSqlCommand relies
        /// on Initialize having run.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

			this.Filter = new StaffListFilterModelView(controller.UserSetting);
			this.Filter.Load();
			this.controller.AddDataTemplate(typeof(StaffListModelView), typeof(StaffListView));

			// If the current principal is not a UserPrincipal, both flags stay false and both
			// commands remain disabled.
			if (Thread.CurrentPrincipal is UserPrincipal user)
			{
				this.canPreviewUser = user.AllowedTo(Functionalities.UserListUsersView);
				this.canDeleteUser = user.AllowedTo(Functionalities.UserListUsersEdit);
			}
        }

        /// <summary>
        /// Ignores the record and returns the flag cached in Initialize.
        /// </summary>
        private bool CanDeleteUser(object record)
        {
			return this.canDeleteUser;
        }

        private bool CanPreviewUser(object record)
        {
			return this.canPreviewUser;
        }

        /// <summary>
        /// Acts only when the command parameter is a list record; anything else is ignored.
        /// </summary>
        private void PreviewUserExecute(object sender)
        {
			if (sender is StaffListRecordModel user)
			{
				this.controller.Response("openStuffProfile", user.Id);
			}
        }

        private void DeleteUserExecute(object sender)
        {
			this.DeleteStaffProfile();
        }

		/// <summary>
		/// Without the view permission the list is emptied and no new command is prepared.
		/// </summary>
		protected override void PrepareSqlCommand()
		{
			if (!((UserPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.UserListUsersView))
			{
				this.userList.Clear();
				return;
			}

			var parameters = new Dictionary<string, object>();
			var filter = this.Filter as StaffListFilterModelView;
			// UseLike switches every text condition from exact equality to LIKE with the words
			// wrapped in %.
			string isLike = filter.UseLike ? "LIKE " : "=";

			var sql = "SELECT * FROM uzytkownicy WHERE ";
			// Because AND binds tighter than OR in SQL, the selected row is returned whatever the
			// other conditions are, so it stays in the list after refiltering.
			if (this.SelectedUserOnList != null)
			{
				sql += " (id = @id) OR ";
				parameters.Add("@id", this.SelectedUserOnList.Id);
			}
			sql += "(hidden = 0 OR hidden = @hidden)";
			parameters.Add("@hidden", filter.ShowDeleted);

			if (filter.Speciality >= 0)
			{
				sql += " AND (ref_speciality = @speciality)";
				parameters.Add("@speciality", filter.Speciality);
			}

			if (filter.Department >= 0)
			{
				sql += " AND (ref_patientGroup = @department)";
				parameters.Add("@department", filter.Department);
            }

			// Each word of the text gets its own numbered parameter and condition, so all words
			// must match; for "Jan Kow" with UseLike the parameters are @filtr0 = %Jan% and
			// @filtr1 = %Kow%, each matched against imie or nazwisko.
			foreach (var item in filter.TextFilter.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Select((value, index) => new { Value = value, Index = index }))
			{
				string filterValue = item.Value;
				if (filter.UseLike)
				{
					filterValue = "%" + filterValue.Trim() + "%";
				}
				sql += $" AND ({"@filtr" + item.Index} = ''  OR imie {isLike} {"@filtr" + item.Index}  OR nazwisko {isLike} {"@filtr" + item.Index}) ";
				parameters.Add("@filtr" + item.Index, filterValue);
			}

			// Values reach the server only through the parameter dictionary; the SQL text holds
			// parameter names alone.
			this.SqlCommand = new SqlCommand(sql, this.controller.ConnectionProvider.GetConnection());
			this.SqlParameter = parameters;
		}

		/// <summary>
		/// Clears first, so a null table or one lacking any of id, imie, nazwisko or stanowisko
		/// leaves an empty list; id must hold an int for the cast to succeed.
		/// </summary>
		protected override void FillListFromDataTable(DataTable dt)
		{
			this.userList.Clear();

			if (dt == null || dt.Columns == null || !dt.Columns.Contains("id") || !dt.Columns.Contains("imie") || !dt.Columns.Contains("nazwisko") || !dt.Columns.Contains("stanowisko"))
			{
				return;
			}

			foreach (DataRow row in dt.Rows)
			{
				StaffListRecordModel user = new StaffListRecordModel
				{
					Id = (int)row["id"],
					Imie = row["imie"].ToString(),
					Nazwisko = row["nazwisko"].ToString(),
					Stanowisko = row["stanowisko"].ToString()
				};
				this.userList.Add(user);
			}
		}

		/// <summary>
		/// Used by the view's double-click; does nothing while no row is selected.
		/// </summary>
		internal void OpenStaffProfile()
		{
			if (this.SelectedUserOnList != null)
			{
				this.controller.Response("openStuffProfile", this.SelectedUserOnList.Id);
			}
		}

		internal void DeleteStaffProfile()
		{
			if (this.SelectedUserOnList != null)
			{
				throw new System.NotImplementedException("Usuwanie użytkowników nie jest zrealizowane.");
			}
		}
	}

}
