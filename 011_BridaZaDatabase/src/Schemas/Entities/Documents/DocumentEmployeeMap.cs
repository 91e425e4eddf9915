/*
 * Maps DocumentEmployee rows in document_to_employee, linking one document to an employee id with
 * relation type, priority, status, name and three timestamps.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentEmployeeMap : ClassMap<DocumentEmployee>
    {
        public DocumentEmployeeMap()
        {
            Table("document_to_employee");
            Id(x => x.Id, "id").GeneratedBy.Identity();
            // Many-to-one to Document. DocumentMap marks its DocumentEmployees collection Inverse,
            // so ref_document is written only from this property.
            References(x => x.Document, "ref_document");
            // The employee is kept as a plain id rather than an entity reference, so no join or
            // cascade reaches it.
            Map(x => x.IdEmployee, "ref_employee");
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
