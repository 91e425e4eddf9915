/*
 * Entity for a document identifier made of a type string, a number and a year. It is stored in
 * document_identifier through the nested map with a database-generated key.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Documents
{
    public class DocumentIdentifier
    {
        public virtual int Id { get; set; }
        public virtual string Type { get; set; }
        public virtual int Number { get; set; }
        public virtual int Year { get; set; }
        /// <summary>
        /// The map copies the three values to separate columns. It declares no uniqueness over
        /// type, number and year, so duplicate combinations are not rejected here.
        /// </summary>
        internal class DocumentIdentifierMap : ClassMap<DocumentIdentifier>
        {
            public DocumentIdentifierMap()
            {
                Table("document_identifier");
                Id(x => x.Id, "id").GeneratedBy.Identity();
                Map(x => x.Type, "type");
                Map(x => x.Number, "number");
                Map(x => x.Year, "year");
            }
        }
    }
}
