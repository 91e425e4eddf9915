/*
 * Holds the care details and contact addresses for one patient in patients_extension, with up to
 * six Contact rows, each referenced by its own foreign key. Every contact reference uses the
 * AllDeleteOrphan cascade, so saving or deleting the extension also saves or deletes those
 * contacts.
 */
using System.Linq;
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Contacts;

namespace BridaZa.Database.Schemas.Entities.Patients
{
    public class PatientExtension : IEntityId
    {
		internal class PatientExtensionMap : ClassMap<PatientExtension>
		{
			public PatientExtensionMap()
			{
				Table("patients_extension");
				Id(x => x.Id, "id").GeneratedBy.Identity();
				Map(x => x.CareType, "care_type");
				Map(x => x.CareApartHome, "care_apart_home");
				Map(x => x.CareTaking, "care_taking");
				Map(x => x.CareComment, "care_comment");
				Map(x => x.TutorComment, "tutor_comment");
				Map(x => x.AddressAttention, "address_attention");
                Map(x => x.AssignedToContact, "assigned_to_address");
				Map(x => x.HasPernamentAddress, "has_pernament_address");
				// Cascade.SaveUpdate: saving the extension also saves its patient; deleting it leaves the patient.
				References(x => x.Patient).Column("ref_patient").Cascade.SaveUpdate();
				References(x => x.Establishment).Column("ref_establishment").Cascade.AllDeleteOrphan();
				// Only the mother contact loads eagerly; the other contacts are lazy proxies and
				// need an open session the first time they are read.
				References(x => x.ContactMother).Column("ref_contact_mother").Cascade.AllDeleteOrphan().Not
					.LazyLoad();
				References(x => x.ContactFather).Column("ref_contact_father").Cascade.AllDeleteOrphan();
				References(x => x.ContactTutor).Column("ref_contact_tutor").Cascade.AllDeleteOrphan();
				References(x => x.ContactOther).Column("ref_other_address").Cascade.AllDeleteOrphan();
				References(x => x.PernamentAddress).Column("ref_pernament_address").Cascade.AllDeleteOrphan();
			}
		}

		public virtual int Id { get; set; }
		/// <summary>
		/// The care fields are stored as plain long values, with no enum mapping in this class.
		/// </summary>
		public virtual long CareType { get; set; }
		public virtual long CareApartHome { get; set; }
		public virtual long CareTaking { get; set; }
		public virtual string CareComment { get; set; }
		public virtual string TutorComment { get; set; }
		public virtual Contact Establishment { get; set; }
		public virtual Contact ContactMother { get; set; }
		public virtual Contact ContactFather { get; set; }
		public virtual Contact ContactTutor { get; set; }
		public virtual Contact ContactOther { get; set; }
		public virtual Contact PernamentAddress { get; set; }
        public virtual bool HasPernamentAddress { get; set; }
        public virtual string AddressAttention { get; set; }
		
		/// <summary>
		/// AssignedToContact is a plain number in assigned_to_address, not a foreign key, so no
		/// join or cascade applies to it.
		/// </summary>
		public virtual long AssignedToContact { get; set; }

		public virtual Patient Patient { get; set; }
	}
}
