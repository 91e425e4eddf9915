/*
 * Wraps one employee certificate for the profile screen and passes its validation state through
 * from the certificate data. The constructor subscribes to the certificate's change events, binds
 * the delete command to the owning profile's execute and can-execute handlers, and validates the
 * certificate number once. Each property change on the certificate re-raises HasErrors and an
 * errors-changed event. A change to the number also marks the profile as having unsaved data.
 */
using DalbeBex.MVVM.Validator;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DalbeBex.Resources.Lang.TextDict;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    public class EmployeeProfileCertificateModelView : BindableBase, IValidationTransferData
    {
        EmployeeProfileModelView spmv;

        public string Name { get; private set; }
        public EmployeeCertificateData Certificate { get; init; }
        public IValidatorHelper Validator { get => Certificate.Validator; }
        public DelegateCommand<EmployeeProfileCertificateModelView> DeleteCommand { get; private set; }
        public bool HasErrors => Certificate.HasErrors;
        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;


        public EmployeeProfileCertificateModelView(EmployeeProfileModelView profile, EmployeeCertificateData cert)
        {
            spmv = profile;
            Certificate = cert;
            Certificate.PropertyChanged += Cert_PropertyChanged;
            Certificate.ErrorsChanged += Cert_ErrorsChanged;
            DeleteCommand = new DelegateCommand<EmployeeProfileCertificateModelView>(profile.DeleteEmployeeCertificateExecute, profile.CanDeleteCertificate);
            // The display name is found by the certificate's document type code, under the key
            // "Certificate." plus that code in the staff-profile section.
            Name = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, $"Certificate.{Certificate.DocumentTypeCode}");
            // Validating at construction means any error on the number is present before the user
            // edits anything, so HasErrors is already correct for a freshly built row.
            Certificate.Validator.Validate(nameof(Certificate.CertificateNumber));
        }

        private void Cert_ErrorsChanged(object? sender, DataErrorsChangedEventArgs e)
        {
        }

        private void Cert_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Certificate.CertificateNumber))
                spmv.HasDataChanges = true;

            RaisePropertyChanged("HasErrors");
            // The event always names CertificateNumber, whichever property changed, and it passes
            // the certificate rather than this wrapper as sender.
            ErrorsChanged?.Invoke(Certificate, new DataErrorsChangedEventArgs("CertificateNumber"));
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return Certificate.GetErrors(propertyName);
        }
    }
}
