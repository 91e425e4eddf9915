/*
 * Employee-team dictionary entity with a name, short name, description and integer status.
 * DictionaryEmployeeTeamMap stores it in dict_employee_team with a database-generated identity
 * key.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Dictionaries
{
    public class DictionaryEmployeeTeam : IEntityId
	{

        #region Properties

        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        /// <summary>
        /// Plain int column. This mapping defines no allowed values or meanings for it.
        /// </summary>
        public virtual int Status { get; set; }
        public virtual string Description { get; set; }
        public virtual string ShortName { get; set; }

        #endregion

        internal class DictionaryEmployeeTeamMap : ClassMap<DictionaryEmployeeTeam>
        {
            public DictionaryEmployeeTeamMap()
            {
                Table("dict_employee_team");
                // The identity generator means NHibernate issues the INSERT as soon as the entity
                // is saved, so that it can read back the new id.
                Id(x => x.Id, "id").GeneratedBy.Identity();
                Map(x => x.Name, "name");
                Map(x => x.Status, "status");
                Map(x => x.Description, "description");
                Map(x => x.ShortName, "short_name");
            }
        }
    }
}
