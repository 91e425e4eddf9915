/*
 * Carries one employee's editable data between the Employee entity and the UI, with change
 * notification and validation. FillToTransfer copies an entity in, derives the days since the
 * password-change date, splits professions by kind into an administrative list and a second list,
 * and then runs every validator. ToEntity writes the values back onto a given entity, merging the
 * two profession lists and converting the certificate, specialist-group and profession
 * collections. Validation rules are built in the constructor and rebuilt whenever Hidden is set,
 * because the rule on HiddenDescription depends on the value of Hidden at the time the rules are
 * built.
 */
using DalbeBex.MVVM.Validator;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Stuff.Providers.Users;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static DalbeBex.MVVM.Validator.ValidatorFunctions;

namespace BridaZa.Database.Schemas.Transfers.Employees
{
    public class EmployeeData : ValidationTransferData<Employee>, IUserIdentityData
    {
        /// <summary>
        /// Passed as the prefix argument to each rule added in CreateValidators.
        /// </summary>
        internal const string PrefixName = "txt.Authentication.Employees.Profile.PrimaryData.";

        private string uid;
        private string firstname;
        private string lastname;
        private string username;
        private string phone;
        private string email;
        private string role;
        private DateTime? dateforPassChange;
        private DateTime? dateCreated;
        private int status;
        private bool hidden;
        private string _hiddenDescription;

        private ObservableCollection<IEmployeeCertificateData> certificates;
        private ObservableCollection<DictionaryJobTitleData> professionsAdministrator;
        private ObservableCollection<DictionaryJobTitleData> professionsDiagnostic;
        private ObservableCollection<DictionarySpecialistData> specialistGroups;
        private EmployeeAdditionalInfoData employeeAdditionalInfo;

        /// <summary>
        /// Set only by FillToTransfer, from the password-change date; ToEntity does not write it
        /// back.
        /// </summary>
        private int passwordExpiredInDay;

        public string Uid
        {
            get => uid;
            set => SetProperty(ref uid, value);
        }

        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        public string Firstname
        {
            get => firstname;
            set => SetProperty(ref firstname, value);
        }

        public string Lastname
        {
            get => lastname;
            set => SetProperty(ref lastname, value);
        }

        public string Phone
        {
            get => phone;
            set => SetProperty(ref phone, value);
        }

        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        public DateTime? DateForPasswordChange
        {
            get => dateforPassChange;
            set => SetProperty(ref dateforPassChange, value);
        }

        public DateTime? DateCreated
        {
            get => dateCreated;
            set => SetProperty(ref dateCreated, value);
        }

        public string Role
        {
            get => role;
            set => SetProperty(ref role, value);
        }

        public int PasswordExpiredInDay
        {
            get { return passwordExpiredInDay; }
            set { SetProperty(ref passwordExpiredInDay, value); }
        }

        public int Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public bool Hidden
        {
            get => hidden;
            // OnHiddenChanged is passed to SetProperty as a callback, so the validation rules can
            // be rebuilt for the new value.
            set => SetProperty(ref hidden, value, OnHiddenChanged);
        }

        public string HiddenDescription
        {
            get => _hiddenDescription;
            set => SetProperty(ref _hiddenDescription, value);
        }

        public ObservableCollection<DictionaryJobTitleData> ProfessionsAdministrator
        {
            get => professionsAdministrator;
            set => SetProperty(ref professionsAdministrator, value);
        }

        /// <summary>
        /// FillToTransfer puts every profession whose Kind is not Administrative here, not only
        /// diagnostic ones.
        /// </summary>
        public ObservableCollection<DictionaryJobTitleData> ProfessionsDiangostic
        {
            get => professionsDiagnostic;
            set => SetProperty(ref professionsDiagnostic, value);
        }

        public ObservableCollection<IEmployeeCertificateData> Certificates
        {
            get => certificates;
            set => SetProperty(ref certificates, value);
        }

        public ObservableCollection<DictionarySpecialistData> SpecialistGroups
        {
            get => specialistGroups;
            set => SetProperty(ref specialistGroups, value);
        }

        public EmployeeAdditionalInfoData EmployeeAdditionalInfo
        {
            get => employeeAdditionalInfo;
            set => SetProperty(ref employeeAdditionalInfo, value);
        }

        public EmployeeData()
        {
            // The rules must exist before FillToTransfer calls ValidateAll. Hidden is still false
            // here, so no HiddenDescription rule is added yet.
            CreateValidators();
        }

        private void CreateValidators()
        {
            ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Username, PrefixName);
            ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Firstname, PrefixName);
            ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Lastname, PrefixName);
            ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Phone, PrefixName);
            ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => Email, PrefixName);
            ValidatorFunctions.AddRuleCorrectEmail(Validator, () => Email, PrefixName);
            // Hidden is read once, when the rules are built, so the HiddenDescription rule exists
            // only if Hidden was true at that moment. OnHiddenChanged rebuilds the rules to follow
            // later changes.
            if (Hidden)
                ValidatorFunctions.AddRuleRequistNotEmpty(Validator, () => HiddenDescription, PrefixName);
        }

        protected internal override void FillToTransfer(Employee source, params object[] param)
        {
            Id = source.Id;
            Uid = source.Uid;
            Username = source.UserName;
            Firstname = source.FirstName;
            Lastname = source.LastName;
            Phone = source.Phone;
            Email = source.Email;
            DateForPasswordChange = source.DateForPasswordChange;
            Status = source.Status;
            Role = source.Role;
            Hidden = source.Hidden;
            HiddenDescription = source.HiddenDescription;
            // The count is measured from now in UTC. A date 10 days in the past gives 10, and a
            // future date gives a negative count. With no date, the previous value stays, which is
            // 0 on a new object.
            if (source.DateForPasswordChange.HasValue)
            {
                var currentDate = DateTime.UtcNow;
                PasswordExpiredInDay = currentDate.Subtract(source.DateForPasswordChange.Value).Days;
            }

            if (source.Certificates != null)
            {
                // An existing collection is kept and the converted items are appended to it.
                if (Certificates == null)
                    Certificates = new ObservableCollection<IEmployeeCertificateData>();

                foreach (var cert in source.Certificates)
                {
                    // Each certificate entity is converted through the generic factory into an
                    // EmployeeCertificateData.
                    var res = TransferData<EmployeeCertificate>.CreateData<EmployeeCertificateData, EmployeeCertificate>(cert);
                    Certificates.Add(res);
                }
            }

            if(source.SpecialistGroups != null)
            {
                if (SpecialistGroups == null)
                    SpecialistGroups = new ObservableCollection<DictionarySpecialistData>();

                foreach (var group in source.SpecialistGroups)
                {
                    var n = new DictionarySpecialistData();
                    n.FillToTransfer(group);
                    SpecialistGroups.Add(n);
                }
            }

            if (source.Professions != null)
            {
                if (ProfessionsAdministrator == null)
                    ProfessionsAdministrator = new ObservableCollection<DictionaryJobTitleData>();
                if (ProfessionsDiangostic == null)
                    ProfessionsDiangostic = new ObservableCollection<DictionaryJobTitleData>();
                foreach (var j in source.Professions)
                {
                    // The job title is copied field by field (Name, Id, Status, Kind) rather than
                    // through its own FillToTransfer.
                    var prof = new DictionaryJobTitleData() { Name = j.Name, Id = j.Id, Status = j.Status, Kind = j.Kind };
                    // Only Administrative goes to ProfessionsAdministrator; any other kind goes to
                    // ProfessionsDiangostic.
                    if (prof.Kind == Schemas.Entities.ProfessionKind.Administrative)
                        ProfessionsAdministrator.Add(prof);
                    else
                        ProfessionsDiangostic.Add(prof);
                }
            }
            // Always replaced with a new object, even when the source has no additional info, so
            // the property is never null after loading. The back-reference to this employee is set
            // only when the source has additional info.
            EmployeeAdditionalInfo = new EmployeeAdditionalInfoData();
            if (source.EmployeeAdditionalInfo != null)
            {
                EmployeeAdditionalInfo.AttentionForPosition = source.EmployeeAdditionalInfo.AttentionForPosition;
                EmployeeAdditionalInfo.AttentionForAdministrationPosition = source.EmployeeAdditionalInfo.AttentionForAdministrationPosition;
                EmployeeAdditionalInfo.Employee = this;
            }

            // Runs last so the reported errors reflect all loaded values.
            Validator.ValidateAll();
        }

        /// <summary>
        /// The rules are cleared and rebuilt first, so the HiddenDescription rule matches the new
        /// Hidden, and then everything is re-validated. When Hidden turns false, the description is
        /// cleared after validation has run.
        /// </summary>
        private void OnHiddenChanged()
        {
            Validator.RemoveAllRule();
            CreateValidators();
            Validator.ValidateAll();
            if (!Hidden)
                HiddenDescription = string.Empty;
        }

        /// <summary>
        /// Builds a new instance, which creates its rules, and then loads and validates it from the
        /// entity.
        /// </summary>
        public static EmployeeData CreateData(Employee employee)
        {
            var data = new EmployeeData();
            data.FillToTransfer(employee);
            return data;
        }

        /// <summary>
        /// Writes onto the entity passed in and returns that same instance. PasswordExpiredInDay is
        /// not copied back.
        /// </summary>
        protected internal override Employee ToEntity(Employee employee, params object[] parameters)
        {
            // A negative Id leaves the entity's own Id untouched.
            if (Id >= 0)
                employee.Id = Id;
            employee.Uid = Uid;
            employee.UserName = Username;
            employee.FirstName = Firstname;
            employee.LastName = Lastname;
            employee.Phone = Phone;
            employee.Email = Email;
            employee.DateForPasswordChange = DateForPasswordChange;
            employee.Hidden = Hidden;
            employee.HiddenDescription = HiddenDescription;
            employee.Role = Role;
            employee.Status = Status;
            // The first parameter that is an IList of DictionaryJobTitle is passed on as the known
            // job titles. If there is none, or parameters is null, null is passed.
            PrepareProfessions(employee, (parameters?.FirstOrDefault(x => x is IList<DictionaryJobTitle>)) as IList<DictionaryJobTitle>);
            // Certificates are cast to EmployeeCertificateData, and the entity itself is passed as
            // an extra argument to the conversion.
            employee.Certificates = ToEntities(employee.Certificates, Certificates?.Cast<EmployeeCertificateData>(), employee);
            employee.SpecialistGroups = ToEntities(employee.SpecialistGroups, SpecialistGroups);
            // A new EmployeeAdditionalInfo linked to this entity is created only when the entity
            // has none. If the transfer-side info is null, both attention fields are written as
            // null.
            employee.EmployeeAdditionalInfo ??= new EmployeeAdditionalInfo { Employee = employee };
            employee.EmployeeAdditionalInfo.AttentionForAdministrationPosition = EmployeeAdditionalInfo?.AttentionForAdministrationPosition;
            employee.EmployeeAdditionalInfo.AttentionForPosition = EmployeeAdditionalInfo?.AttentionForPosition;

            return employee;
        }

        /// <summary>
        /// Merges both profession lists into one, administrative entries first, and converts the
        /// result against the entity's current professions and the known job titles. A null list
        /// contributes nothing.
        /// </summary>
        private void PrepareProfessions(Employee employee, IList<DictionaryJobTitle> jobs)
        {
            var professions = new List<DictionaryJobTitleData>();
            if (ProfessionsAdministrator != null)
                professions.AddRange(ProfessionsAdministrator);
            if(ProfessionsDiangostic != null)
                professions.AddRange(ProfessionsDiangostic);

            employee.Professions = ToEntities(employee.Professions, professions, jobs);
        }

        /// <summary>
        /// With first name X and last name Y, the result is "X Y". If withProfession is true and
        /// ProfessionsDiangostic has items, the result becomes "X Y, " followed by the Name of only
        /// the first entry.
        /// </summary>
        public string GetFullName(bool withProfession = false)
        {
            var fullName = $"{Firstname} {Lastname}";
            if (withProfession && ProfessionsDiangostic?.Count > 0)
                fullName += $", {ProfessionsDiangostic[0].Name}";
            return fullName;
        }

    }
}
