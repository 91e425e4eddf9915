/*
 * Maps each employee_team_to_patient_group row as an entity with a composite key of its patient
 * group and team references, compared and hashed by their ids.
 */
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Patients;
using System;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    internal class EmployeeTeamToPatientGroup
    {
        public virtual PatientGroup PatientGroup { get; set; }
        public virtual EmployeeTeam EmployeeTeam { get; set; }
        public EmployeeTeamToPatientGroup() { }
        public override bool Equals(object obj)
        {
            var other = obj as EmployeeTeamToPatientGroup;

            // Throws NullReferenceException if a reference on either instance is null; group 2
            // with team 5 equals another instance holding ids 2 and 5.
            return other != null && (this.PatientGroup.Id == other.PatientGroup.Id && this.EmployeeTeam.Id == other.EmployeeTeam.Id);
        }
        public override int GetHashCode()
        {
            // The same two ids feed the hash, so instances that are equal hash alike within one
            // process.
            return HashCode.Combine(this.PatientGroup.Id, this.EmployeeTeam.Id);
        }

        internal class EmployeeTeamToPatientGroupMap : ClassMap<EmployeeTeamToPatientGroup>
        {
            public EmployeeTeamToPatientGroupMap()
            {
                this.Table("employee_team_to_patient_group");
                this.CompositeId()
                    .KeyReference(x => x.PatientGroup, "ref_group")
                    .KeyReference(x => x.EmployeeTeam, "ref_team");
            }
        }
    }
}
