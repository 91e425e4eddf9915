/*
 * Loads one employee together with the job title and specialist dictionaries, wraps each of the
 * employee's certificates in its own view model, and tells the host window when there are edits
 * that have not been saved. The Employee setter moves the PropertyChanged subscription to the new
 * object, so any edit to it except a HasErrors change sets HasDataChanges, and that raises
 * DataChangesChanged. SaveData checks in turn whether saving is possible, validation errors and
 * the removal of the only administrator role, then sends UpdateEmployeeData and reloads. The add
 * and delete methods change Employee's own lists and Certificates together, so the two stay in
 * step, and they raise CertificateTypes because that list depends on Certificates.
 */
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Database.Extensions;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Documents.Enums;
using BridaZa.Stuff.General.Documents;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    /// <summary>
    /// Profile tab of an employee window: the employee's data, roles, certificates, job titles and
    /// specialist groups, loaded and saved through EmployeeRepository. CheckDataToSave is true when
    /// the data can't be saved as filled in.
    /// </summary>
    public class EmployeeProfileModelView : BindableBase, IBookmark, IControl, IControlDataLoadSave
    {
        /// <summary>
        /// Written only through the Employee setter, so the change subscription always follows the
        /// current object.
        /// </summary>
        private EmployeeData employee;
        private bool hasDataChanges;

        public IEmployeeController Controller { get; }
        public RolesManager RolesManager { get; }
        /// <summary>
        /// Holds one wrapper per entry of Employee.Certificates; AddCertificateModelView and
        /// DeleteEmployeeCertificateExecute keep it in step with that list.
        /// </summary>
        public ObservableCollection<EmployeeProfileCertificateModelView> Certificates { get; } = new();
        /// <summary>
        /// Recomputed on each read: the certificate document types not yet taken by any entry in
        /// Certificates. For example, with types A, B and C and a held B certificate, it yields A
        /// and C. Nothing raises a change for it on its own, so every change to Certificates raises
        /// it by name.
        /// </summary>
        public IEnumerable<DocumentType> CertificateTypes => DocumentTypeWithCertificate.ListOfDocumentTypesForCertificate
            .Where(x => Certificates.All(y => y.Certificate.DocumentTypeCode != x.Code));
        public IList<DictionaryJobTitleData> JobTitles { get; private set; } = new List<DictionaryJobTitleData>();
        public IList<DictionarySpecialistData> SpecialistGroups { get; private set; } = new List<DictionarySpecialistData>();

        public EmployeeData Employee
        {
            get => employee;
            private set
            {
                // Unsubscribing from the old object stops edits to an employee that is no longer
                // shown from marking this tab as changed.
                if (employee != null)
                    employee.PropertyChanged -= Employee_PropertyChanged;
                SetProperty(ref employee, value);
                if (employee != null)
                    employee.PropertyChanged += Employee_PropertyChanged;
            }
        }

        public string Title => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Title");
        public string Description => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Description");
        /// <summary>
        /// A new employee (IdData below 0) has no stored profile, so this tab stays inactive until
        /// one exists.
        /// </summary>
        public bool BookmarkIsActive => Controller.IdData >= 0;

        public bool IsReadOnly => Controller.OpenMode == OpenModeEnum.ReadOnly || Controller.IsReadOnly;
        public bool IsRolesReadOnly => IsReadOnly;
        public bool HasDataChanges
        {
            // A status change on the employee counts as a change even after the local flag has
            // been cleared.
            get => hasDataChanges || (Employee?.IsStatusChanged ?? false);
            // The setter always raises both the property and the event, even when the value is
            // unchanged.
            set { hasDataChanges = value; RaisePropertyChanged(); DataChangesChanged?.Invoke(this); }
        }
        public bool CanDataSave => !IsReadOnly && Employee != null;

        public event IControlDataLoadSave.DataChangesChangedHandler DataChangesChanged;

        public EmployeeProfileModelView(IEmployeeController controller)
        {
            Controller = controller;
            RolesManager = new RolesManager(this);
            // The load is started but not awaited, so the constructor returns before any data
            // arrives.
            LoadData();
        }

        public bool CheckDataToSave() => Employee == null || Employee.HasErrors || Certificates.Any(x => x.HasErrors);

        public async Task LoadData()
        {
            var request = Controller.RequestServiceFactory.Prepare();
            // With IdData below 0, Employee stays null, which makes CanDataSave false and
            // CheckDataToSave true.
            Employee = Controller.IdData >= 0 ? await request.GetRepository<EmployeeRepository>().GetEmployeeByIdAsync(Controller.IdData).ConfigureAwait(true) : null;
            JobTitles = await Controller.RequestServiceFactory.Prepare().GetRepository<DictionaryRepository>().GetDictionary<DictionaryJobTitleData>().ConfigureAwait(true);
            SpecialistGroups = await Controller.RequestServiceFactory.Prepare().GetRepository<DictionaryRepository>().GetDictionary<DictionarySpecialistData>().ConfigureAwait(true);
            // Rebuilt from the loaded employee, so no wrapper for a previous employee or a
            // rejected edit remains.
            Certificates.Clear();
            if (Employee?.Certificates != null)
            {
                foreach (var cert in Employee.Certificates.OfType<EmployeeCertificateData>())
                    AddCertificateModelView(cert);
            }
            Employee?.ClearAllFlag();
            // The field is set directly rather than through the property, so a reload does not
            // fire DataChangesChanged; the raise at the end updates the bindings once.
            hasDataChanges = false;
            RaisePropertyChanged(nameof(JobTitles));
            RaisePropertyChanged(nameof(SpecialistGroups));
            RaisePropertyChanged(nameof(CertificateTypes));
            RaisePropertyChanged(nameof(HasDataChanges));
        }

        public async Task SaveData()
        {
            if (!CanDataSave)
                return;
            // True here means the data can't be saved. The message joins the employee's errors
            // with every certificate's errors, and Distinct drops any repeated text.
            if (CheckDataToSave())
            {
                Controller.ShowMessageBox(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"),
                    string.Join(Environment.NewLine, Employee.GetAllError().Concat(Certificates.SelectMany(x => x.Certificate.GetAllError())).Distinct()), MessageBoxButton.OK);
                return;
            }
            // The only administrator keeps the role: saving it away would leave nobody to manage users.
            if (RolesManager.HasRemovedOneAdminRole())
            {
                Controller.ShowMessageBox(LanguageDict.GetText("txt.Authentication.User.Role.Administrator"),
                    LanguageDict.GetText("txt.Authentication.User.Role.NotRemoveOnlyAdministrator"), MessageBoxButton.OK);
                return;
            }
            // A response that is not a success shows only its code and leaves the edits in place.
            var result = await Controller.RequestServiceFactory.Prepare().GetRepository<EmployeeRepository>().UpdateEmployeeData(Employee).ConfigureAwait(true);
            if (!result.IsSuccessStatusCode)
            {
                Controller.ShowMessageBox(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"), $"{result.Code}", MessageBoxButton.OK);
                return;
            }
            // Reloading shows the data as stored and clears the flags. LoadData raises only
            // PropertyChanged, so the event is raised here for the host to see that there are no
            // changes left.
            await LoadData();
            DataChangesChanged?.Invoke(this);
        }

        /// <summary>
        /// Edits are discarded by loading the stored employee again; the returned task is not
        /// awaited.
        /// </summary>
        public void RejectChanges() => LoadData();

        /// <summary>
        /// An edit of the employee (names, roles, inactive) is a change to save, which the save button hears of.
        /// </summary>
        private void Employee_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A HasErrors change comes from validation running again, not from an edit, so it is
            // left out.
            if (e.PropertyName != nameof(EmployeeData.HasErrors))
                HasDataChanges = true;
        }

        public void AddNextCertificate(string documentTypeCode)
        {
            // Only one certificate is allowed per document type. A second one of the same type, or
            // any add with no employee loaded, is ignored.
            if (Employee == null || Certificates.Any(x => x.Certificate.DocumentTypeCode == documentTypeCode))
                return;
            var cert = new EmployeeCertificateData(documentTypeCode) { Employee = Employee };
            // The validation rules are attached before the certificate joins the employee, so a
            // save already checks the new certificate.
            cert.AddValidateRules(Controller.RequestServiceFactory);
            Employee.Certificates.Add(cert);
            AddCertificateModelView(cert);
            HasDataChanges = true;
        }

        public void DeleteEmployeeCertificateExecute(EmployeeProfileCertificateModelView certificate)
        {
            // The certificate is removed from both the employee and Certificates, so a save does
            // not send it and its type shows up in CertificateTypes again.
            Employee.Certificates.Remove(certificate.Certificate);
            Certificates.Remove(certificate);
            RaisePropertyChanged(nameof(CertificateTypes));
            HasDataChanges = true;
        }

        public bool CanDeleteCertificate(EmployeeProfileCertificateModelView certificate) => !IsReadOnly;

        /// <summary>Kind 1 is an administrative job title, any other a diagnostic one.</summary>
        public void AddNextProfession(DictionaryJobTitleData jobTitle)
        {
            // With no employee loaded, list is null and the method returns; a job title already in
            // the list, matched by Id, is not added twice.
            var list = jobTitle.Kind == Database.Schemas.Entities.ProfessionKind.Administrative ? Employee?.ProfessionsAdministrator : Employee?.ProfessionsDiangostic;
            if (list == null || list.Any(x => x.Id == jobTitle.Id))
                return;
            list.Add(jobTitle);
            HasDataChanges = true;
        }

        public void AddNextSpecialistGroup(DictionarySpecialistData specialistGroup)
        {
            // Same rule as for job titles: nothing happens with no employee or no list, and a
            // group already present, matched by Id, is skipped.
            if (Employee?.SpecialistGroups == null || Employee.SpecialistGroups.Any(x => x.Id == specialistGroup.Id))
                return;
            Employee.SpecialistGroups.Add(specialistGroup);
            HasDataChanges = true;
        }

        private void AddCertificateModelView(EmployeeCertificateData cert)
        {
            // Raising CertificateTypes takes the type just added out of the list of types still
            // available.
            Certificates.Add(new EmployeeProfileCertificateModelView(this, cert));
            RaisePropertyChanged(nameof(CertificateTypes));
        }
    }
}
