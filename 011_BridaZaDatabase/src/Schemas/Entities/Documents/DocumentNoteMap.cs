/*
 * Maps DocumentNote onto document_note with an identity key and a reference to its document.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentNoteMap : ClassMap<DocumentNote>
	{
		public DocumentNoteMap ()
		{
			Table("document_note");
			Id(x => x.Id, "id").GeneratedBy.Identity();
			// Cascade.SaveUpdate makes saving a note also save or update the Document it points
			// to, including a new unsaved one.
			References(x => x.Document, "ref_document").Cascade.SaveUpdate();
			Map(x => x.Description, "description");
            Map(x => x.Content, "content");
            Map(x => x.Date, "date");
            Map(x => x.Place, "place");
        }
    }
}
