using BridaZa.Database.Schemas.Entities.Dictionaries;
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    /// <summary>
    /// Row of the employee_profession join table that Employee.Professions also uses as a
    /// many-to-many.
    /// </summary>
    public class EmployeeProfession : IEntityId
    {
        public virtual int Id { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual DictionaryJobTitle Profession { get; set; }

        public EmployeeProfession() { }

        internal class EmployeeProfessionMap : ClassMap<EmployeeProfession>
        {
            public EmployeeProfessionMap()
            {
                this.Id(x => x.Id).Column("id");
                this.References(x => x.Employee).Column("ref_employee");
                // Cascade.SaveUpdate means saving this row also saves the referenced
                // dictionary job title; deleting this row leaves the job title in place.
                this.References(x => x.Profession).Column("ref_dict_profession").Cascade.SaveUpdate();
                this.Table("employee_profession");
            }
        }
    }
}
