/*
 * Maps DocumentPatientGroup onto document_to_patient_group with an identity key and the shared
 * link columns.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentPatientGroupMap : ClassMap<DocumentPatientGroup>
    {
        public DocumentPatientGroupMap()
        {
            Table("document_to_patient_group");
            Id(x => x.Id, "id").GeneratedBy.Identity();
            // The DocumentPatientGroups collection in DocumentMap is Inverse, so the saved
            // ref_document comes only from this reference.
            References(x => x.Document, "ref_document");
            // Group id stored as a plain value. No join or cascade reaches the group itself.
            Map(x => x.IdPatientGroup, "ref_group");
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
