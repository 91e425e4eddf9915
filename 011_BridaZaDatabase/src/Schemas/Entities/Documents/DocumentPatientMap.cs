/*
 * Maps DocumentPatient onto document_to_patient with an identity key and the shared link columns.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentPatientMap : ClassMap<DocumentPatient>
    {
        public DocumentPatientMap()
        {
            Table("document_to_patient");
            Id(x => x.Id, "id").GeneratedBy.Identity();
            // The DocumentPatients collection in DocumentMap is Inverse, so this reference alone
            // sets ref_document.
            References(x => x.Document, "ref_document");
            // Patient id stored as a plain long value. No join or cascade reaches the patient
            // itself.
            Map(x => x.IdPatient, "ref_patient");
            Map(x => x.RelationType, "relation_type");
            Map(x => x.Priority, "priority");
            Map(x => x.Status, "status");
            Map(x => x.Name, "name");
            Map(x => x.DateCreate, "date_create");
            Map(x => x.DateStatusChange, "date_state_change");
            Map(x => x.DatePriorityChange, "date_priority_change");
        }
    }
}
