/*
 * Describes an organizational unit and maps it with FluentNHibernate to the organizational_unit
 * table, keyed by Id. The columns line1 to line3 hold the name, address and postal code, in that
 * order.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.OrganizationalUnits
{
    public class OrganizationalUnit : IEntityId
	{
		internal class OrganizationalUnitMap : ClassMap<OrganizationalUnit>
		{
			public OrganizationalUnitMap()
			{
				Id(x => x.Id);

				Map(x => x.Name, "line1");
				Map(x => x.Address, "line2");
				Map(x => x.PostalCode, "line3");
				Map(x => x.Place, "place");

				Table("organizational_unit");
			}
		}

		public virtual int Id { get; set; }
		public virtual string Name { get; set; }
		public virtual string Address { get; set; }
		public virtual string City { get; set; }
		public virtual string PostalCode { get; set; }
		public virtual string Phone { get; set; }
		public virtual string Email { get; set; }
		public virtual string Place { get; set; }
	}
}
