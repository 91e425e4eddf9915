/*
 * Holds a patient's editable record for binding and validation, and maps it to and from the
 * Patient entity together with its extension data. FillToTransfer loads every mapped field from an
 * entity, builds a fresh PatientExtensionData for the extension, clears the flags and rewires
 * change tracking, so that a later property change inside ExtensionData marks the patient as
 * changed. ToEntity writes the fields back, converts the age group into a new dictionary entity
 * and passes the patient entity on to the extension's ToEntity, which requires it. FullPatientName
 * is derived from first name, last name and PESEL, and the setters of those three raise its change
 * notice.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.Validators;
using BridaZa.Stuff.Providers.Database.Schemas;
using BridaZa.Stuff.Providers.Users;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Database.Schemas.Transfers.Contacts;

namespace BridaZa.Database.Schemas.Transfers.Patients
{
    public class PatientData : ValidationTransferData<Patient>, IPatientFullname, IEntityId
    {
        private string firstname;
        public string Firstname
        {
            get => firstname;
            // Also raises a change notice for FullPatientName so views bound to the
            // display name refresh when the first name changes.
            set => SetProperty(ref firstname, value, () => OnPropertyChanged(nameof(PatientData.FullPatientName)));
        }

        private string lastname;
        public string Lastname
        {
            get => lastname;
            set => SetProperty(ref lastname, value, () => OnPropertyChanged(nameof(PatientData.FullPatientName)));
        }

        private byte sex;
        public byte Sex
        {
            get => sex;
            set => SetProperty(ref sex, value);
        }

        private string pesel;
        public string PESEL
        {
            get => pesel;
            // The PESEL is shown in parentheses inside FullPatientName, so its setter raises that
            // notice too.
            set => SetProperty(ref pesel, value, () => OnPropertyChanged(nameof(PatientData.FullPatientName)));
        }

        private DateTime? dateOfBird;
        public DateTime? DateOfBird
        {
            get => dateOfBird;
            set => SetProperty(ref dateOfBird, value);
        }


        private bool isDeleted;
        public bool IsDeleted
        {
            get => isDeleted;
            set => SetProperty(ref isDeleted, value);
        }

        private string deletedInfo;
        public string DeletedInfo
        {
            get => deletedInfo;
            set => SetProperty(ref deletedInfo, value);
        }

        private long documentNextNumber;
        public long DocumentNextNumber
        {
            get => documentNextNumber;
            set => SetProperty(ref documentNextNumber, value);
        }

        private string placeOfBird;
        public string PlaceOfBird
        {
            get => placeOfBird;
            set => SetProperty(ref placeOfBird, value);
        }

        private DateTime? dateOfCreated;
        public DateTime? DateOfCreated
        {
            get => dateOfCreated;
            set => SetProperty(ref dateOfCreated, value);
        }

        private DateTime? dateOfUpdated;
        public DateTime? DateOfUpdated
        {
            get => dateOfUpdated;
            set => SetProperty(ref dateOfUpdated, value);
        }

        private string numberOfFile;
        public string NumberOfFile
        {
            get => numberOfFile;
            set => SetProperty(ref numberOfFile, value);
        }

        private string numberOfFolder;
        public string NumberOfFolder
        {
            get => numberOfFolder;
            set => SetProperty(ref numberOfFolder, value);
        }

        /// <summary>
        /// Neither ToEntity nor FillToTransfer reads or writes Status; its value lives only on this
        /// object.
        /// </summary>
        private int status;
        public int Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        private string nationality;
        public string Nationality
        {
            get => nationality;
            set => SetProperty(ref nationality, value);
        }

        private DictionaryAgeGroupData ageGroup;
        public virtual DictionaryAgeGroupData AgeGroup
        {
            get => ageGroup;
            set => SetProperty(ref ageGroup, value);
        }

        /// <summary>
        /// Starts as an empty instance so ToEntity can call into it even before FillToTransfer has
        /// run.
        /// </summary>
        private PatientExtensionData aaextensionData = new PatientExtensionData();
        public PatientExtensionData ExtensionData
        {
            get => aaextensionData;
            set => SetProperty(ref aaextensionData, value);
        }

        /// <summary>
        /// Computed on each read and excluded from JSON.
        /// </summary>
        [JsonIgnore]

        public string FullPatientName
        {
            get => GetPatientFullName(this);
        }

        /// <summary>
        /// Joins first and last name with one space; a null part interpolates as empty, so only a
        /// last name "B" gives " B".
        /// </summary>
        public static string GetPatientName(IPatientFullname data)
        {
            return $"{data.Firstname} {data.Lastname}";
        }

        /// <summary>
        /// Appends the PESEL in parentheses only when it has non-whitespace text: "A", "B", "123"
        /// gives "A B (123)", while a PESEL of "  " gives just "A B".
        /// </summary>
        public static string GetPatientFullName(IPatientFullname data)
        {
            if (!String.IsNullOrWhiteSpace(data.PESEL))
            {
                return $"{GetPatientName(data)} ({data.PESEL})";
            }
            else
            {
                return $"{GetPatientName(data)}";
            }
        }

        /// <summary>
        /// Builds a loaded patient from an entity via FillToTransfer and clears the flags before
        /// handing it out.
        /// </summary>
        public static PatientData CreateData(Patient patient)
        {
            var data = new PatientData();
            data.FillToTransfer(patient);
            data.ClearAllFlag();
            return data;
        }

        protected internal override Patient ToEntity(Patient patient, params object[] parameters)
        {
            // Only a positive Id is written, so a new record with Id 0 keeps whatever Id the
            // entity already has.
            if (Id > 0) patient.Id = Id;
            patient.Firstname = Firstname;
            patient.Lastname = Lastname;
            patient.Sex = Sex;
            patient.PESEL = PESEL;
            patient.DateOfBird = DateOfBird;
            patient.IsDeleted = IsDeleted;
            patient.DeletedInfo = DeletedInfo;
            patient.DocumentNextNumber = DocumentNextNumber;
            patient.PlaceOfBird = PlaceOfBird;
            patient.DateOfCreated = DateOfCreated;
            patient.DateOfUpdated = DateOfUpdated;
            patient.NumberOfFile = NumberOfFile;
            patient.NumberOfFolder = NumberOfFolder;
            patient.Nationality = Nationality;
            // A new DictionaryAgeGroup is created on every call; a null AgeGroup sets the entity's
            // age group to null.
            patient.AgeGroup = AgeGroup?.ToEntity(new DictionaryAgeGroup());

            // The extension entity is created first when missing, so ExtensionData always has a
            // target to fill.
            if (patient.PatientExtension == null) patient.PatientExtension = new PatientExtension();
            // The patient entity is passed as a parameter because PatientExtensionData.ToEntity
            // looks it up with First, which throws when no Patient is among the parameters.
            patient.PatientExtension = ExtensionData.ToEntity(patient.PatientExtension, patient);
            return patient;
        }

        protected internal override void FillToTransfer(Patient source, params object[] param)
        {
            Id = source.Id;
            Firstname = source.Firstname;
            Lastname = source.Lastname;
            Sex = source.Sex;
            PESEL = source.PESEL;
            DateOfBird = source.DateOfBird;
            IsDeleted = source.IsDeleted;
            DeletedInfo = source.DeletedInfo;
            DocumentNextNumber = source.DocumentNextNumber;
            PlaceOfBird = source.PlaceOfBird;
            DateOfCreated = source.DateOfCreated;
            DateOfUpdated = source.DateOfUpdated;
            NumberOfFile = source.NumberOfFile;
            NumberOfFolder = source.NumberOfFolder;
            Nationality = source.Nationality;
            AgeGroup = DictionaryAgeGroupData.CreateData(source.AgeGroup);

            // ExtensionData becomes a new object here, so the PropertyChanged handler has to be
            // attached to it again; RefreshCollectionChanged below does that.
            ExtensionData = PatientExtensionData.CreateData(source.PatientExtension);

            // Both calls run only after every property is assigned, so they act on the fully
            // loaded object.
            ClearAllFlag();
            RefreshCollectionChanged();
        }

        protected internal override void RefreshCollectionChanged()
        {
            // Removing the handler before adding it again means repeated calls do not stack
            // duplicate subscriptions on the same ExtensionData.
            if (this.ExtensionData != null) this.ExtensionData.PropertyChanged -= PropertyDataChanged;
            base.RefreshCollectionChanged();
            if (this.ExtensionData != null) this.ExtensionData.PropertyChanged += PropertyDataChanged;
        }

        /// <summary>
        /// Forwards any property change of the extension to SetIsChanged, so editing extension
        /// fields marks this patient as changed.
        /// </summary>
        private void PropertyDataChanged(object sender, PropertyChangedEventArgs e)
        {
            SetIsChanged();
        }
    }
}
