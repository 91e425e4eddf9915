/*
 * Maps DocumentEmployeeTeam onto document_to_employee_team with an identity key and a many-to-one
 * back to its document.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentEmployeeTeamMap : ClassMap<DocumentEmployeeTeam>
    {
        public DocumentEmployeeTeamMap()
        {
            Table("document_to_employee_team");
            Id(x => x.Id, "id").GeneratedBy.Identity();
            // DocumentMap's DocumentEmployeeTeams collection is Inverse, so this property alone
            // decides the ref_document value saved for the row.
            References(x => x.Document, "ref_document");
            // Stored as a plain value, so NHibernate does not join to any team table.
            Map(x => x.IdEmployeeTeam, "ref_team");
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
