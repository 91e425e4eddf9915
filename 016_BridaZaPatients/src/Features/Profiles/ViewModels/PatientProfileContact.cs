/*
 * Exposes one contact record from the current patient's extension data as bindable properties and
 * forwards that record's validation errors. It follows a chain of change notifications: the
 * profile's Patient, that patient's ExtensionData, then the extension's AssignedToAddress, moving
 * its handlers each time a level above changes. The first contact is read by reflection from the
 * extension property named by objectName, while the active contact is either the extension's
 * OtherAddress or that first contact, chosen by AssignedToAddress. Name, phone, email and PESEL
 * always go to the first contact; the address fields go to the active one.
 */
using BridaZa.Database.Schemas.Entities.Contacts;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers;
using BridaZa.Database.Schemas.Transfers.Contacts;
using BridaZa.Database.Schemas.Transfers.Patients;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    public class PatientProfileContact : BindableBase, INotifyDataErrorInfo
    {
        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

        private PatientExtensionData? extension;
        private readonly PatientProfileVM profile;
        /// <summary>
        /// AssignedToAddress values for which the active contact becomes the extension's
        /// OtherAddress instead of the first contact.
        /// </summary>
        private readonly long[] valParams;
        /// <summary>
        /// Name of a PatientExtensionData property holding a ContactData, read by reflection in
        /// ExtensionPropertyChangedSet.
        /// </summary>
        private readonly string objName;

        private PatientData? patient;

        private ContactData? contact;
        private ContactData? contactFirst;
        /// <summary>
        /// While no extension is loaded contactFirst is null, so these name, phone, email and PESEL
        /// accessors throw a NullReferenceException.
        /// </summary>
        public string OneName
        {
            get => ContactDataFirst!.OneName;
            set
            {
                ContactDataFirst!.OneName = value;
                RaisePropertyChanged(nameof(OneName));
            }
        }
        public string TwoName
        {
            get => ContactDataFirst!.TwoName;
            set
            {
                ContactDataFirst!.TwoName = value;
                RaisePropertyChanged(nameof(TwoName));
            }
        }
        public string Phone
        {
            get => ContactDataFirst!.Phone;
            set
            {

                ContactDataFirst!.Phone = value;
                RaisePropertyChanged(nameof(Phone));
            }
        }
        public string Email
        {
            get => ContactDataFirst!.Email;
            set
            {

                ContactDataFirst!.Email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }
        public string PESEL
        {
            get => ContactDataFirst!.PESEL;
            set
            {

                ContactDataFirst!.PESEL = value;
                RaisePropertyChanged(nameof(PESEL));
            }
        }
        /// <summary>
        /// Address fields use the active contact, which is the first contact itself unless
        /// AssignedToAddress matches valParams.
        /// </summary>
        public string City
        {
            get => ContactData!.City;
            set
            {
                ContactData!.City = value;
                RaisePropertyChanged(nameof(City));
            }
        }
        public string ZipCode
        {
            get => ContactData!.ZipCode;
            set
            {
                ContactData!.ZipCode = value;
                RaisePropertyChanged(nameof(ZipCode));
            }
        }
        public string Address
        {
            get => ContactData!.Address;
            set
            {
                ContactData!.Address = value;
                RaisePropertyChanged(nameof(Address));
            }
        }
        public string Country
        {
            get => ContactData!.Country;
            set
            {
                ContactData!.Country = value;
                RaisePropertyChanged(nameof(Country));
            }
        }
        public string Province
        {
            get => ContactData!.Province;
            set
            {

                ContactData!.Province = value;
                RaisePropertyChanged(nameof(Province));
            }
        }
        public string County
        {
            get => ContactData!.County;
            set
            {

                ContactData!.County = value;
                RaisePropertyChanged(nameof(County));
            }
        }
        public string Parish
        {
            get => ContactData!.Parish;
            set
            {

                ContactData!.Parish = value;
                RaisePropertyChanged(nameof(Parish));
            }
        }
        public string HomeNumber
        {
            get => ContactData!.HomeNumber;
            set
            {
                ContactData!.HomeNumber = value;
                RaisePropertyChanged(nameof(HomeNumber));
            }
        }

        private ContactData? ContactData => contact;
        private ContactData? ContactDataFirst => contactFirst;

        /// <summary>
        /// A null contact counts as having no errors.
        /// </summary>
        public bool HasErrors => (contact?.HasErrors ?? false) || (contactFirst?.HasErrors ?? false);

        /// <summary>
        /// Only subscribes to the profile; nothing is loaded until the profile raises a Patient
        /// change. Example: built with values 2 and 3, an AssignedToAddress of 3 selects
        /// OtherAddress, while 1 selects the first contact.
        /// </summary>
        public PatientProfileContact(PatientProfileVM patProfile, string objectName, params long[] values)
        {
            objName = objectName;
            profile = patProfile;
            valParams = values;
            profile.PropertyChanged += Profile_PropertyChanged;
        }
        private void Profile_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PatientProfileVM.Patient))
            {
                // The old patient is unsubscribed before being replaced, so its later changes no
                // longer reach this object.
                if (patient != null)
                {
                    patient.PropertyChanged -= Patient_PropertyChanged;
                }
                patient = profile.Patient;
                ExtensionPropertyChangedSet();
                if (patient != null)
                {
                    patient.PropertyChanged += Patient_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// A new ExtensionData object on the same patient reloads both contacts.
        /// </summary>
        private void Patient_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PatientData.ExtensionData))
            {
                ExtensionPropertyChangedSet();
            }
        }
        /// <summary>
        /// Only AssignedToAddress changes trigger a new choice of active contact.
        /// </summary>
        private void Extension_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PatientExtensionData.AssignedToAddress))
            {
                ContactAssign();
            }
        }

        private void ContactAssign()
        {
            // Remembers the previous active contact so a full refresh is raised only when the
            // choice actually changes.
            var x = contact;
            if (contact is not null)
            {
                contact.ErrorsChanged -= Contact_ErrorChanged;
                contact.PropertyChanged -= Contact_PropertyChanged;
            }
            // Both callers run this only while extension is set. OtherAddress may be null, leaving
            // no active contact, and the address getters would then throw.
            if (valParams.Contains(extension!.AssignedToAddress))
            {
                contact = extension.OtherAddress;
            }
            else
            {
                contact = contactFirst;
            }
            if (contact is not null)
            {
                contact.PropertyChanged += Contact_PropertyChanged;
                contact.ErrorsChanged += Contact_ErrorChanged;
            }
            if (x != contact)
            {
                // Passes an empty property name, which WPF bindings treat as every property having
                // changed, and also triggers the per-property loop below.
                Contact_PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            }
        }
        private void Contact_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
            // Every public property of the runtime type, HasErrors included, is raised again
            // whatever changed on the contact.
            foreach (var item in this.GetType().GetProperties())
            {
                RaisePropertyChanged(item.Name);
            }
        }
        private void ExtensionPropertyChangedSet()
        {
            if (extension is not null)
            {
                extension.PropertyChanged -= Extension_PropertyChanged;
            }
            if (patient is not null)
            {
                extension = patient.ExtensionData;
            }
            if (extension is not null)
            {
                // Throws if the extension has no property named objName; a value of another type
                // becomes null.
                contactFirst = extension.GetType().GetProperty(objName)!.GetValue(extension) as ContactData;
                ContactAssign();
                // From here on, AssignedToAddress changes rerun ContactAssign through this
                // handler.
                extension.PropertyChanged += Extension_PropertyChanged;
            }
            else
            {
                // Both contacts are cleared so no edit reaches the previous patient's data.
                if (contact is not null)
                {
                    contact.ErrorsChanged -= Contact_ErrorChanged;
                    contact.PropertyChanged -= Contact_PropertyChanged;
                }
                contact = null;
                contactFirst = null;
            }
        }
        /// <summary>
        /// Raised again with this object as sender, then HasErrors is refreshed. Only the active
        /// contact is subscribed, so the first contact's error changes arrive only while it is the
        /// active one.
        /// </summary>
        private void Contact_ErrorChanged(object? sender, DataErrorsChangedEventArgs e)
        {
            ErrorsChanged?.Invoke(this, e);
            RaisePropertyChanged(nameof(HasErrors));
        }

        /// <summary>
        /// Errors of the active contact come first, then those of the first contact; a null contact
        /// adds nothing.
        /// </summary>
        public IEnumerable GetErrors(string? propertyName)
        {
            if (contact is not null)
            {
                foreach (var item in contact.GetErrors(propertyName))
                {
                    yield return item;
                }
            }
            if (contactFirst is not null)
            {
                foreach (var item in contactFirst.GetErrors(propertyName))
                {
                    yield return item;
                }
            }
        }
    }
}
