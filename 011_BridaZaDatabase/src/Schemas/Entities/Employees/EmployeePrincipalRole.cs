/*
 * Maps a named role in UserPrincipalRole with an editable flag and a lazily loaded set of
 * EmployeePrincipalValue rows, one per functionality number.
 */
using FluentNHibernate.Mapping;
using System.Collections.Generic;
using System.Xml.XPath;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    public class EmployeePrincipalRole
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual bool IsEditable { get; set; }
        public virtual ISet<EmployeePrincipalValue>? Values { get; set; }

        public EmployeePrincipalRole() { }

        internal class EmployeePrincipalRoleMap : ClassMap<EmployeePrincipalRole>
        {
            public EmployeePrincipalRoleMap()
            {
                this.Id(x => x.Id);
                this.Map(x => x.Name).Column("Name");
                this.Map(x => x.IsEditable).Column("IsEditable");
                // Inverse, so Ref_IdRole comes from each value's Role, which is part of its
                // composite key; AllDeleteOrphan deletes values removed from the set or belonging
                // to a deleted role.
                this.HasMany(x => x.Values).LazyLoad()
                    .KeyColumn("Ref_IdRole")
                    .Cascade.AllDeleteOrphan()
                    .Inverse();
                this.Table("UserPrincipalRole");
            }
        }
    }
}
