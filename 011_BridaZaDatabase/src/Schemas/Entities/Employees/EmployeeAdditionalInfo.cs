/*
 * Stores two attention notes for one employee in employee_additional_info, with the ref_employee
 * column linking back to the Employee row.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    public class EmployeeAdditionalInfo : IEntityId
    {
        public virtual int Id { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual string AttentionForPosition { get; set; }
        public virtual string AttentionForAdministrationPosition { get; set; }
        public EmployeeAdditionalInfo() { }

        internal class EmployeeAdditionalInfoMap : ClassMap<EmployeeAdditionalInfo>
        {
            public EmployeeAdditionalInfoMap()
            {
                this.Table("employee_additional_info");
                this.Id(x => x.Id).Column("id");
                this.Map(x => x.AttentionForAdministrationPosition).Column("attention_for_administration_position");
                this.Map(x => x.AttentionForPosition).Column("attention_for_position");
                // This reference owns ref_employee, the column that Employee's HasOne with
                // PropertyRef("Employee") resolves through, so the link is saved only when this
                // property is set.
                this.References(x => x.Employee).Column("ref_employee");
            }
        }
    }
}
