/*
 * Holds the patient list's filter choices as integer properties whose values are kept by the base
 * ListViewFilterViewModel, which is created with the "Patients" key and the user settings service.
 */
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    public class PatientListFilter : ListViewFilterViewModel
    {
        public int Status
        {
            // Reads -1 until a value has been set; Status, CountShowPatient, PatientGroup and
            // Department share this default.
            get => GetProperty(-1);
            set => SetProperty(value);
        }
        public int CountShowPatient
        {
            get => GetProperty(-1);
            set => SetProperty(value);
        }
        public int PatientGroup
        {
            get => GetProperty(-1);
            set => SetProperty(value);
        }
        public int YearSchool
        {
            // Unlike the other filters, this one reads 0 when nothing has been set.
            get => GetProperty(0);
            set => SetProperty(value);
        }
        public int Department
        {
            get => GetProperty(-1);
            set => SetProperty(value);
        }


        /// <summary>
        /// The base receives the "Patients" key together with userSetting.
        /// </summary>
        public PatientListFilter(IUserSetting userSetting) : base("Patients", userSetting)
        {

        }

    }

}
