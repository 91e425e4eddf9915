/*
 * Maps each row of patient_group_to_patient, the table that PatientGroup.Patients and
 * Patient.PatientGroups also use, as an entity keyed by patient and group. Equality and hashing
 * use only the two Ids, so both references must be non-null.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Patients
{
	class PatientGroupToPatient
	{
		internal class PatientGroupToPatientMap : ClassMap<PatientGroupToPatient>
		{
			public PatientGroupToPatientMap()
			{
				Table("patient_group_to_patient");

				CompositeId()
					.KeyReference(x => x.Patient, "ref_patient")
					.KeyReference(x => x.PatientGroup, "ref_group");
			}
		}

		public virtual Patient Patient { get; set; }
		public virtual PatientGroup PatientGroup { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is PatientGroupToPatient that))
				return false;

			return this.Patient.Id == that.Patient.Id
				   && this.PatientGroup.Id == that.PatientGroup.Id;
		}

		public override int GetHashCode() => System.HashCode.Combine(this.Patient.Id, this.PatientGroup.Id);

	}
}
