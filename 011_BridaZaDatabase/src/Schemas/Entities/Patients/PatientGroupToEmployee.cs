/*
 * Maps each row of patient_group_to_employee as an entity keyed by its group and employee
 * references. NHibernate needs Equals and GetHashCode for composite keys, and here both compare
 * only the two Ids, so both references must be set before comparing or hashing.
 */
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Employees;

namespace BridaZa.Database.Schemas.Entities.Patients
{
    class PatientGroupToEmployee
    {
		internal class PatientGroupToEmployeeMap : ClassMap<PatientGroupToEmployee>
		{
			public PatientGroupToEmployeeMap()
			{
				Table("patient_group_to_employee");

				CompositeId()
					.KeyReference(x => x.PatientGroup, "ref_group")
					.KeyReference(x => x.Employee, "ref_employee");
			}
		}

		public virtual PatientGroup PatientGroup { get; set; }
		public virtual Employee    Employee { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is PatientGroupToEmployee that))
				return false;

			return this.PatientGroup.Id == that.PatientGroup.Id
				   && this.Employee.Id == that.Employee.Id;
		}

		public override int GetHashCode() => System.HashCode.Combine(this.PatientGroup.Id, this.Employee.Id);
	}
}
