/*
 * Builds the finder row for a patient from the entity or its transfer copy, with id, status and
 * first and last name joined.
 */
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.Patients;

namespace BridaZa.Database.Schemas.Transfers.GroupsAndTeams
{
    /// <summary>
    /// Finder row of a patient.
    /// </summary>
    public class ObjectFinderPatient : ObjectFinderElement
    {
        public ObjectFinderPatient() { }

        public ObjectFinderPatient(Patient patient)
        {
            Id = patient.Id;
            // Trim drops the space left over when either name part is null or empty.
            Name = $"{patient.Firstname} {patient.Lastname}".Trim();
            Status = patient.Status;
        }

        public ObjectFinderPatient(PatientData patient)
        {
            Id = patient.Id;
            Name = $"{patient.Firstname} {patient.Lastname}".Trim();
            Status = patient.Status;
        }
    }
}
