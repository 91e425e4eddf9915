/*
 * Holds a patient's care details and six contact records (establishment, mother, father, tutor,
 * other address and permanent address) and maps them to and from the PatientExtension entity.
 * CreateData turns a null entity into an empty one, so callers get a filled object rather than
 * null. FillToTransfer copies the scalar fields and rebuilds each contact through the generic
 * TransferData CreateData. ToEntity writes them back, handing each contact the entity's current
 * contact as its target. ToEntity needs the owning Patient entity among its parameters and links
 * the extension to it.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Contacts;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.Contacts;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.Validators;
using BridaZa.Stuff.Providers.Users;
using System.Linq;
using System.Windows;

namespace BridaZa.Database.Schemas.Transfers.Patients
{
    public class PatientExtensionData : ValidationTransferData<PatientExtension>, IEntityId
    {
        /// <summary>
        /// Neither mapping method reads or writes this back-reference.
        /// </summary>
        private PatientData patient;
        public PatientData Patient
        {
            get => patient;
            set => SetProperty(ref patient, value);
        }

        /// <summary>
        /// The care fields are kept as plain long codes and copied unchanged in both directions.
        /// </summary>
        private long careType;
        public long CareType
        {
            get => careType;
            set => SetProperty(ref careType, value);
        }

        private long careApartHome;
        public long CareApartHome
        {
            get => careApartHome;
            set => SetProperty(ref careApartHome, value);
        }

        private long careTaking;
        public long CareTaking
        {
            get => careTaking;
            set => SetProperty(ref careTaking, value);
        }

        private long assignedToAddress;
        public long AssignedToAddress
        {
            get => assignedToAddress;
            set => SetProperty(ref assignedToAddress, value);
        }

        private string careComment;
        public string CareComment
        {
            get => careComment;
            set => SetProperty(ref careComment, value);
        }

        private string tutorComment;
        public string TutorComment
        {
            get => tutorComment;
            set => SetProperty(ref tutorComment, value);
        }

        private string addressAttention;
        public string AddressAttention
        {
            get => addressAttention;
            set => SetProperty(ref addressAttention, value);
        }


        /// <summary>
        /// Defaults to true, so a new record starts out marked as having a permanent address.
        /// </summary>
        private bool hasPernamentAddress = true;
        public bool HasPernamentAddress
        {
            get => hasPernamentAddress;
            set => SetProperty(ref hasPernamentAddress, value);
        }

        /// <summary>
        /// Each contact starts as an empty ContactData so ToEntity can call into it without a null
        /// check even if FillToTransfer never ran.
        /// </summary>
        private ContactData establishment = new ContactData();
        public ContactData Establishment
        {
            get => establishment;
            set => SetProperty(ref establishment, value);
        }

        private ContactData contactToMother = new ContactData();
        public ContactData ContactToMother
        {
            get => contactToMother;
            set => SetProperty(ref contactToMother, value);
        }

        private ContactData contactToFather = new ContactData();
        public ContactData ContactToFather
        {
            get => contactToFather;
            set => SetProperty(ref contactToFather, value);
        }

        private ContactData contactToTutor = new ContactData();
        public ContactData ContactToTutor
        {
            get => contactToTutor;
            set => SetProperty(ref contactToTutor, value);
        }

        private ContactData otherAddress = new ContactData();
        public ContactData OtherAddress
        {
            get => otherAddress;
            set => SetProperty(ref otherAddress, value);
        }

        private ContactData pernamentAddress = new ContactData();
        public ContactData PernamentAddress
        {
            get => pernamentAddress;
            set => SetProperty(ref pernamentAddress, value);
        }
        /// <summary>
        /// A null entity is swapped for a new PatientExtension, so the result is filled from an
        /// empty entity instead of being null.
        /// </summary>
        public static PatientExtensionData CreateData(PatientExtension patienExtendion)
        {
            if (patienExtendion == null) patienExtendion = new PatientExtension();
            var data = new PatientExtensionData();
            data.FillToTransfer(patienExtendion);
            return data;
        }

        protected internal override PatientExtension ToEntity(PatientExtension patientExt, params object[] parameters)
        {
            // A negative Id leaves the entity's Id as is; zero and above are copied.
            if (Id >= 0) patientExt.Id = Id;
            // First throws InvalidOperationException when no Patient is among the parameters, so
            // callers must pass the owning patient, as PatientData.ToEntity does.
            var patient = parameters.First(x => x is BridaZa.Database.Schemas.Entities.Patients.Patient) as Patient;
            patientExt.Patient = patient;
            patientExt.CareType = CareType;
            patientExt.CareApartHome = CareApartHome;
            patientExt.CareTaking = CareTaking;
            // The transfer's AssignedToAddress is stored in the entity's AssignedToContact field,
            // and FillToTransfer reads it back from there.
            patientExt.AssignedToContact = AssignedToAddress;
            patientExt.CareComment = CareComment;
            patientExt.TutorComment = TutorComment;
            patientExt.AddressAttention = AddressAttention;
            patientExt.HasPernamentAddress = HasPernamentAddress;

            // Each contact converts into the entity's existing contact object, passed as the
            // target, and the returned entity replaces it.
            patientExt.ContactMother = ContactToMother.ToEntity(patientExt.ContactMother);
            patientExt.ContactFather = ContactToFather.ToEntity(patientExt.ContactFather);
            patientExt.ContactTutor = ContactToTutor.ToEntity(patientExt.ContactTutor);
            patientExt.ContactOther = OtherAddress.ToEntity(patientExt.ContactOther);
            patientExt.Establishment = Establishment.ToEntity(patientExt.Establishment);
            patientExt.PernamentAddress = PernamentAddress.ToEntity(patientExt.PernamentAddress);

            if (parameters != null)
            {
                var parP = parameters.FirstOrDefault(x => x is BridaZa.Database.Schemas.Entities.Patients.Patient) as Patient;
                if (parP != null) patientExt.Patient = parP;
            }
            return patientExt;
        }

        protected internal override void FillToTransfer(PatientExtension source, params object[] param)
        {
            Id = source.Id;
            CareType = source.CareType;
            CareApartHome = source.CareApartHome;
            CareTaking = source.CareTaking;
            AssignedToAddress = source.AssignedToContact;
            CareComment = source.CareComment;
            TutorComment = source.TutorComment;
            AddressAttention = source.AddressAttention;
            HasPernamentAddress = source.HasPernamentAddress;


            // Each contact is rebuilt from the entity's matching contact with the generic
            // CreateData, replacing the empty defaults set at construction.
            Establishment =  TransferData<Contact>.CreateData<ContactData, Contact>(source.Establishment);
            ContactToMother = TransferData<Contact>.CreateData<ContactData, Contact>(source.ContactMother);
            ContactToFather = TransferData<Contact>.CreateData<ContactData, Contact>(source.ContactFather);
            ContactToTutor = TransferData<Contact>.CreateData<ContactData, Contact>(source.ContactTutor);
            OtherAddress = TransferData<Contact>.CreateData<ContactData, Contact>(source.ContactOther);
            PernamentAddress = TransferData<Contact>.CreateData<ContactData, Contact>(source.PernamentAddress);
        }

      
    }
}
