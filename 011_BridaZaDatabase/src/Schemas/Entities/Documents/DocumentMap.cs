/*
 * Maps Document onto the document table: scalar columns plus four one-to-many link collections.
 * Each link table points back through ref_document to this document.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentMap : ClassMap<Document>
	{
		public DocumentMap ()
		{
			Table("document");
			Id(x => x.Id, "id").GeneratedBy.Identity();
			Map(x => x.DocumentType, "document_type");
            Map(x => x.DocumentVersion, "document_version");
            Map(x => x.DateCreate, "date_create");
            Map(x => x.DateEdit, "date_edit");
            Map(x => x.Hidden, "hidden");
            Map(x => x.ReasonForDeletion, "reason_for_deletion");
            Map(x => x.IdUserProtected, "id_user_protected");
            Map(x => x.DocumentId, "document_id");
            Map(x => x.Status, "status");
            Map(x => x.Priority, "priority");
            Map(x => x.Wrote, "wrote");
            // Each link collection is lazy, so it loads on first access while the loading session
            // is still open. Inverse means ref_document is written from each child's Document
            // property, not from the child being in the collection.
            HasMany(x => x.DocumentPatients).KeyColumn("ref_document").LazyLoad().Cascade.AllDeleteOrphan().Cascade.SaveUpdate().Inverse();
            HasMany(x => x.DocumentEmployees).KeyColumn("ref_document").LazyLoad().Cascade.AllDeleteOrphan().Cascade.SaveUpdate().Inverse();
            HasMany(x => x.DocumentPatientGroups).KeyColumn("ref_document").LazyLoad().Cascade.AllDeleteOrphan().Cascade.SaveUpdate().Inverse();
            HasMany(x => x.DocumentEmployeeTeams).KeyColumn("ref_document").LazyLoad().Cascade.AllDeleteOrphan().Cascade.SaveUpdate().Inverse();
        }
    }
}
