/*
 * Job-title dictionary entity with a name and two integer fields, kind and status. The nested
 * DictionaryJobTitleMap stores it in dict_job_title with a database-generated key.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Dictionaries
{
    public class DictionaryJobTitle : IEntityId
	{

        #region Properties

        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        /// <summary>
        /// Stored as-is in the kind column. Its meaning is not fixed anywhere in this mapping, so
        /// callers decide what each number denotes.
        /// </summary>
        public virtual int Kind { get; set; }
        public virtual int Status { get; set; }

        #endregion

        internal class DictionaryJobTitleMap : ClassMap<DictionaryJobTitle>
        {
            public DictionaryJobTitleMap()
            {
                Table("dict_job_title");
                Id(x => x.Id, "id").GeneratedBy.Identity();
                Map(x => x.Name, "name");
                Map(x => x.Kind, "kind");
                Map(x => x.Status, "status");
            }
        }
    }                            
}
