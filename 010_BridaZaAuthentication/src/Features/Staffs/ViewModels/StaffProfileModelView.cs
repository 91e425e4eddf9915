/*
 * Backs the staff profile view: it loads one uzytkownicy row by id together with the patient group
 * and speciality tables, exposes its fields for binding, and switches between read-only and edit
 * mode through the session lock service. The constructor creates one certificate entry per
 * certificate column and, for a profile controller, one role entry per known role; these children
 * read and write the current row and CheckedRoleType directly. Load must run before Speciality,
 * PatientGroup or the certificate values are read, and RefreshContent sets whether roles may be
 * edited. Requests such as entering edit mode or reporting a lock conflict go to the controller as
 * named responses.
 */
namespace BridaZa.Authentication.Features.Staffs.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;

	using DalbeBex.Content.DockWindows.Interface;
	using DalbeBex.MVVM;
    using DalbeBex.Common;
    using DalbeBex.Resources.Lang;

    using BridaZa.Authentication.Controllers;
	using BridaZa.Authentication.Data;
	using BridaZa.Authentication.Features.Staffs.Views;
	using BridaZa.Authentication.Principal;
	using BridaZa.Authentication.Users;
    using BridaZa.Stuff.Providers.Database;
    using BridaZa.Stuff.Services.Session;

    using Prism.Commands;

	public class StaffProfileModelView : BindableDataRow, IBookmark, IControlCommand
    {
		/// <summary>
		/// Response names sent to the controller; GO_TO_EDIT_MODE carries the row id.
		/// </summary>
		public const string CANT_CHANGE_OPEN_MODE = "CantChangeOpenMode";
		public const string SHOW_INNER_WINDOW = "ShwInnerWindow";
		public const string GO_TO_EDIT_MODE = "BridaZa.Authentication.Staff.GoToEditMode";

		private IStaffController controller;
		/// <summary>
		/// Starts read-only; SetReadOnly(false) leaves this only after the document lock is
		/// obtained.
		/// </summary>
		private bool isReadOnly = true;
		private bool isRolesReadOnly = true;
		private DataSets.uzytkownicyRow row;
		private DataSets.dict_patient_groupDataTable dataTablePatientGroup;
		private DataSets.dict_specialityDataTable dataTableSpeciality;

		private List<StaffProfileCertificateModelView> certificates = new List<StaffProfileCertificateModelView>();
		private List<StaffProfileRoleModelView> roles = new List<StaffProfileRoleModelView>();
		/// <summary>
		/// Role types of the loaded user; the role entries add and remove types here, and Load
		/// replaces the whole list.
		/// </summary>
		internal List<string> CheckedRoleType = new List<string>();

		public string Description => "Umożliwia zmianę treści profilu użytkownika";
		public string Title => "Profil";
        public bool IsActive => true;

		public bool IsReadOnly => this.isReadOnly;
		public bool IsRolesReadOnly
		{
			// Roles are editable only when the profile is in edit mode and the role flag allows
			// it.
			get => this.isReadOnly || this.isRolesReadOnly;
			private set => this.SetProperty(ref this.isRolesReadOnly, value);
		}

		public ICommand GoToEditMode { get; private set; }
		public DataSets.uzytkownicyRow StaffCurrentDataRow
		{
			get => this.row;
			private set => this.SetProperty(ref this.row, value);
		}
		public string Firstname => this.GetProperty<string>(this.StaffCurrentDataRow, nameof(UsersNames.Imie));
		public string Surname => this.GetProperty<string>(this.StaffCurrentDataRow, nameof(UsersNames.Nazwisko));
		public string Position => this.GetProperty<string>(this.StaffCurrentDataRow, nameof(UsersNames.Stanowisko));
		public string Phone => this.GetProperty<string>(this.StaffCurrentDataRow, "phone");
		public string Email => this.GetProperty<string>(this.StaffCurrentDataRow, nameof(UsersNames.Email));
        /// <summary>
        /// Empty when the row has no speciality reference, null when the id is missing from the
        /// loaded table.
        /// </summary>
        public string Speciality
        {
			get
            {
				if (this.StaffCurrentDataRow.Isref_specialityNull())
                {
					return string.Empty;
                }

				var result = this.dataTableSpeciality.FirstOrDefault(x => x.id == this.StaffCurrentDataRow.ref_speciality);
				return result?.name;
			}
		}
		/// <summary>
		/// Same lookup as Speciality, against the patient group table.
		/// </summary>
		public string PatientGroup
        {
			get
            {
				if (this.StaffCurrentDataRow.Isref_patientGroupNull())
                {
					return string.Empty;
                }

				var result = this.dataTablePatientGroup.FirstOrDefault(x => x.id == this.StaffCurrentDataRow.ref_patientGroup);
				return result?.name;
			}
		}
		public string Username => this.GetProperty<string>(this.StaffCurrentDataRow, nameof(UsersNames.Nazwa));
        public ReadOnlyCollection<StaffProfileCertificateModelView> Certificates { get; }
		public ReadOnlyCollection<StaffProfileRoleModelView> Roles { get; }

		public ReadOnlyDictionary<int, string> ListOfDepartments { get; }
		public ReadOnlyDictionary<int, string> ListOfSpecialities { get; }
		public ReadOnlyDictionary<int, string> ListOf { get; }

		/// <summary>
		/// Certificates are found from the typed table's column names, so adding a column named
		/// Certyfikat plus a suffix adds an entry with that suffix as its type; Roles is assigned
		/// only for a DockWindowStaffProfileController and is null otherwise.
		/// </summary>
		public StaffProfileModelView(IStaffController controller)
        {
			this.controller = controller;

			this.Certificates = new ReadOnlyCollection<StaffProfileCertificateModelView>(this.certificates);
			string partCertyfikatName = "Certyfikat";
			var userTable = new DataSets.uzytkownicyDataTable();

			this.GoToEditMode = new DelegateCommand(this.GoToEditModeExecute, this.CanGoToEditMode);

			foreach (DataColumn column in userTable.Columns)
            {
				if (column.ColumnName.SubstringWE(0, partCertyfikatName.Length) == partCertyfikatName)
                {
					this.certificates.Add(new StaffProfileCertificateModelView(this, column.ColumnName.SubstringWE(partCertyfikatName.Length)));
				}
			}

			if (controller is DockWindowStaffProfileController staffController)
            {
				this.Roles = new ReadOnlyCollection<StaffProfileRoleModelView>(this.roles);
				var userRole = new UserRole(staffController.ConnectionProvider);
				foreach (var item in userRole.GetAllRolesName())
                {
					this.roles.Add(new StaffProfileRoleModelView(this, item));
                }
			}

			
		}

		public void Initialize()
        {
			this.controller.AddDataTemplate(this.GetType(), typeof(StaffProfileView));
		}

        private void GoToEditModeExecute()
        {
			this.controller.Response(GO_TO_EDIT_MODE, this.row.id);
		}

        /// <summary>
        /// The edit command is available while roles are locked, whether by read-only mode or by
        /// missing permission.
        /// </summary>
        private bool CanGoToEditMode()
        {
			return this.IsRolesReadOnly;
        }

        /// <summary>
        /// Needs Thread.CurrentPrincipal to be a UserPrincipal; roles become editable only with the
        /// permission-modify right.
        /// </summary>
        public void RefreshContent()
		{
			var user = (UserPrincipal)Thread.CurrentPrincipal;
			this.IsRolesReadOnly = !user.AllowedTo(Functionalities.SystemPermisionModyfy);
		}

		public void RefreshData()
		{

		}

		/// <summary>
		/// Fills a new row table by id and keeps the first row found; the dictionary tables are
		/// recreated and refilled on every call.
		/// </summary>
		public void Load(int idSfuff)
		{
			var dataTable = new DataSets.uzytkownicyDataTable();
			this.dataTablePatientGroup = new DataSets.dict_patient_groupDataTable();
			this.dataTableSpeciality = new DataSets.dict_specialityDataTable();

			ServiceDataSet.GetUzytkownicyTableAdapter(this.controller.ConnectionProvider).FillById(dataTable, idSfuff);
			if (dataTable.Count > 0)
			{
				this.StaffCurrentDataRow = dataTable[0];
			}

            new DataSetsTableAdapters.dict_patient_groupTableAdapter { Connection = this.controller.ConnectionProvider.Connection }.Fill(this.dataTablePatientGroup);
			new DataSetsTableAdapters.dict_specialityTableAdapter { Connection = this.controller.ConnectionProvider.Connection }.Fill(this.dataTableSpeciality);

			// Role holds a comma-separated list of role types; a null Role leaves CheckedRoleType
			// as an empty list.
			this.CheckedRoleType = this.StaffCurrentDataRow.Role?.Split(',').ToList() ?? new List<string>();
		}

		/// <summary>
		/// Setting true releases a lock or view entry held on this user before switching to
		/// read-only; setting false tries to lock the user and switches to edit only when the
		/// returned status is Locked or Viewing, otherwise the controller gets
		/// CANT_CHANGE_OPEN_MODE with the status and the mode stays unchanged.
		/// </summary>
		public void SetReadOnly(bool value)
        {
			string documentType = "uzytkownic";
			if (value)
			{
				var status = this.controller.SessionService.CheckDocumentIsState(this.row.id, documentType);
				if (status != null)
				{
					if (status.Status == SessionDataStatusEnum.Locked || status.Status == SessionDataStatusEnum.Viewing)
					{
						this.controller.SessionService.UnBlockStudy(this.row.id, documentType);
					}
				}

				SetProperty(ref this.isReadOnly, value);
				return;
			}
			var statusDoc = this.controller.SessionService.CheckDocumentAndBlockIt(this.row.id, documentType);
			if (statusDoc.Status == SessionDataStatusEnum.Locked || statusDoc.Status == SessionDataStatusEnum.Viewing)
			{
				SetProperty(ref this.isReadOnly, value);
			}
			else
			{
				this.controller.Response(CANT_CHANGE_OPEN_MODE, statusDoc, documentType);
			}
		}
    }

}
