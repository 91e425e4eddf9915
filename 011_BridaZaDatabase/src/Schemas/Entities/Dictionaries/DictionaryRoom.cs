/*
 * Room dictionary entity holding only a name and an integer status, stored by DictionaryRoomMap in
 * dict_room.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Dictionaries
{
    public class DictionaryRoom : IEntityId
	{

        #region Properties

        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual int Status { get; set; }

		#endregion

        internal class DictionaryRoomMap : ClassMap<DictionaryRoom>
		{
			public DictionaryRoomMap ()
			{
				Table("dict_room");
				// Id comes from a database identity column, so a new room has Id 0 until it is
				// saved.
				Id(x => x.Id, "id").GeneratedBy.Identity();
				Map(x => x.Name, "name");
				Map(x => x.Status, "status");
			}
        }
    }          
}
