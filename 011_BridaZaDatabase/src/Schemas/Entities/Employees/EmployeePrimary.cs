/*
 * Reads only the id, nullable uid and first and last names from uzytkownicy, the same table
 * EmployeeMap maps in full; Employee derives from this class to add everything else.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    public class EmployeePrimary : IEntityId
    {
        public virtual int Id { get; set; }
        /// <summary>
        /// Nullable reference, so rows without a uid load as null here.
        /// </summary>
        public virtual string? Uid { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string LastName { get; set; }

        public EmployeePrimary() { }

        internal class EmployeePrimaryMap : ClassMap<EmployeePrimary>
        {
            public EmployeePrimaryMap()
            {
                this.Id(x => x.Id);
                this.Map(x => x.Uid).Column("uid");
                this.Map(x => x.FirstName).Column("imie");
                this.Map(x => x.LastName).Column("nazwisko");
                this.Table("uzytkownicy");
            }
        }
    }
}
