/*
 * Immutable value holding the first name, last name, birth date and PESEL of a patient, used as a
 * list header through IListViewHeader.
 */
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using System;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    struct PatientListViewHeader : IListViewHeader
    {
        public string Firstname { get; }
        public string Lastname { get; }
        /// <summary>
        /// Nullable, so a header can be built without a known birth date.
        /// </summary>
        public DateTime? BirdDate { get; }
        public string PESEL { get; }

        public PatientListViewHeader(string firstname, string lastname, DateTime? birdDate, string pesel)
        {
            Firstname = firstname;
            Lastname = lastname;
            BirdDate = birdDate;
            PESEL = pesel;
        }
    }
}
