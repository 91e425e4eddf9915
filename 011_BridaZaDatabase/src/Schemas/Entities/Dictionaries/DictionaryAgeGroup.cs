/*
 * Maps an age-group dictionary row onto dict_age_group through Fluent NHibernate: a name plus an
 * AgeFrom–AgeTo pair held as 64-bit integers, with a database-generated key.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Dictionaries
{
    public class DictionaryAgeGroup : IEntityId
	{

        #region Properties

        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        /// <summary>
        /// Stored as given in age_from. The map puts no ordering rule between this value and AgeTo.
        /// </summary>
        public virtual long AgeFrom { get; set; }
        public virtual long AgeTo { get; set; }

        #endregion

        internal class DictionaryAgeGroupMap : ClassMap<DictionaryAgeGroup>
        {
            public DictionaryAgeGroupMap()
            {
                Table("dict_age_group");
                Id(x => x.Id, "id").GeneratedBy.Identity();
                Map(x => x.Name, "name");
                Map(x => x.AgeFrom, "age_from");
                Map(x => x.AgeTo, "age_to");
            }
        }
    }
}
