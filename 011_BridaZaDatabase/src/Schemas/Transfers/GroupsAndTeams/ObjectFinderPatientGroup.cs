/*
 * Builds the finder row for a patient group from the entity or its transfer copy, copying id,
 * document number, status and dates.
 */
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.Patients;

namespace BridaZa.Database.Schemas.Transfers.GroupsAndTeams
{
    /// <summary>
    /// Finder row of a patient group, named after its branch.
    /// </summary>
    public class ObjectFinderPatientGroup : ObjectFinderElement
    {
        public ObjectFinderPatientGroup() { }

        public ObjectFinderPatientGroup(PatientGroup group)
        {
            Id = group.Id;
            DocumentId = group.DocumentId;
            // The entity is named by its branch; a group without one gets a null name.
            Name = group.Branch?.Name;
            Status = group.Status;
            DateFrom = group.DateFrom;
            DateTo = group.DateTo;
        }

        public ObjectFinderPatientGroup(PatientGroupData group)
        {
            Id = group.Id;
            DocumentId = group.DocumentId;
            // The transfer copy holds that entry in Name, whose own Name is read, also null-safe.
            Name = group.Name?.Name;
            Status = group.Status;
            DateFrom = group.DateFrom;
            DateTo = group.DateTo;
        }
    }
}
