/*
 * Maps each row of patient_employee, the link behind Patient.Employees, as an entity keyed by
 * patient and employee. Two rows are equal when both Ids match, and the hash combines the same two
 * Ids, so equal rows share a hash code.
 */
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Employees;

namespace BridaZa.Database.Schemas.Entities.Patients
{
    internal class PatientToEmployee
	{
		internal class PatientToEmployeeMap : ClassMap<PatientToEmployee>
		{
			public PatientToEmployeeMap()
			{
				Table("patient_employee");

				CompositeId()
					.KeyReference(x => x.Patient, "ref_patient")
					.KeyReference(x => x.Employee, "ref_employee");
			}
		}

		public virtual Patient Patient { get; set; }
		public virtual Employee Employee { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is PatientToEmployee that))
				return false;

			return this.Patient.Id == that.Patient.Id
				   && this.Employee.Id == that.Employee.Id;
		}

		public override int GetHashCode() => System.HashCode.Combine(this.Patient.Id, this.Employee.Id);

	}
}
