/*
 * Maps each employee_team_to_employee row as an entity keyed by its team and employee references,
 * with Equals and GetHashCode giving value equality over the two ids.
 */
using FluentNHibernate.Mapping;
using System;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    internal class EmployeeTeamToEmployee
    {
        public virtual EmployeeTeam EmployeeTeam { get; set; }
        public virtual Employee Employee { get; set; }
        public EmployeeTeamToEmployee() { }
        public override bool Equals(object obj)
        {
            var other = obj as EmployeeTeamToEmployee;

            // Throws NullReferenceException if a reference on either instance is null; team 3 with
            // employee 7 equals any other instance holding ids 3 and 7.
            return other != null && (this.EmployeeTeam.Id == other.EmployeeTeam.Id && this.Employee.Id == other.Employee.Id);
        }

        public override int GetHashCode()
        {
            // HashCode.Combine is seeded per process, so this hash is not stable across runs.
            return HashCode.Combine(this.EmployeeTeam.Id, Employee.Id);
        }

        internal class EmploueeTeamToEmployeeMap : ClassMap<EmployeeTeamToEmployee>
        {
            public EmploueeTeamToEmployeeMap()
            {
                this.Table("employee_team_to_employee");
                this.CompositeId()
                    .KeyReference(x => x.EmployeeTeam, "ref_team")
                    .KeyReference(x => x.Employee, "ref_employee");
            }
        }
    }
}
