/*
 * Maps each employee_team_to_patient row as an entity whose composite key is its patient and team
 * references, with equality and hashing over the two ids.
 */
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Documents;
using BridaZa.Database.Schemas.Entities.Patients;
using System;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    internal class EmployeeTeamToPatient
    {
        public virtual EmployeeTeam EmployeeTeam { get; set; }

        public virtual Patient Patient { get; set; }

        public EmployeeTeamToPatient() { }

        public override bool Equals(object obj)
        {
            var other = obj as EmployeeTeamToPatient;
            // Both references must be set; instances with the same team and patient ids are equal
            // even when they are different objects.
            return other != null && (this.EmployeeTeam.Id == other.EmployeeTeam.Id && this.Patient.Id == other.Patient.Id);
        }
        public override int GetHashCode()
        {
            return HashCode.Combine(this.EmployeeTeam.Id, this.Patient.Id);
        }

        internal class EmployeeTeamToPatientMap : ClassMap<EmployeeTeamToPatient>
        {
            public EmployeeTeamToPatientMap()
            {
                this.Table("employee_team_to_patient");
                // Key columns are listed patient first, then team.
                this.CompositeId()
                    .KeyReference(x => x.Patient, "ref_patient")
                    .KeyReference(x => x.EmployeeTeam, "ref_team");
            }
        }
    }
}
