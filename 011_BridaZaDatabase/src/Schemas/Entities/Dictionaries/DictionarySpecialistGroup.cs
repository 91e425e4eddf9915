/*
 * Specialist-group dictionary entity with a name and an integer status, mapped through Fluent
 * NHibernate with an identity key.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Dictionaries
{
    public class DictionarySpecialistGroup : IEntityId
	{

        #region Properties

        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual int Status { get; set; }

        #endregion

        internal class DictionarySpecialistGroupMap : ClassMap<DictionarySpecialistGroup>
        {
            public DictionarySpecialistGroupMap()
            {
                // The table name does not follow the class name: these rows live in
                // dict_specialists.
                Table("dict_specialists");
                Id(x => x.Id, "id").GeneratedBy.Identity();
                Map(x => x.Name, "name");
                Map(x => x.Status, "status");
            }
        }
    }
}
