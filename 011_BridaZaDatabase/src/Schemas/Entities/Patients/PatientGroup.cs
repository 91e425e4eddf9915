/*
 * Represents a group of patients stored in patient_group, with its own document number, status,
 * priority, date range, branch and room. Besides patients, it links employees, job-title
 * specialists and employee teams through three more link tables. The patient link table is the
 * same one Patient maps from its side, and PatientGroupToPatient maps it as an entity too. Because
 * it implements IEntityDocumentId, DbBasicFunction.SetDocumentIdentifier can fill DocumentId with
 * a number/year string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using NHibernate;

namespace BridaZa.Database.Schemas.Entities.Patients
{
    public class PatientGroup : IEntityId, IEntityDocumentId
	{
		internal class PatientGroupMap : ClassMap<PatientGroup>
		{
			public PatientGroupMap()
			{
				Table("patient_group");
				Id(x => x.Id, "id").GeneratedBy.Identity();
				Map(x => x.DocumentId, "document_id");
				Map(x => x.Status, "status");
				Map(x => x.Priority, "priority");
				Map(x => x.Wrote, "wrote");
				Map(x => x.DateFrom, "date_from");
				Map(x => x.DateTo, "date_to");
				Map(x => x.NoteForAccess, "attention_for_access");
				Map(x => x.NoteForLineUp, "attention_for_patient");

				// Branch and Room are dictionary references with no cascade, so they must already
				// exist when the group is saved.
				References(x => x.Branch).Column("ref_dict_branch");
				References(x => x.Room).Column("ref_dict_room");

				// Cascade.SaveUpdate reaches the patients themselves: saving a group saves every
				// patient in it; deleting it removes only the link rows.
				HasManyToMany(x => x.Patients)
					.Table("patient_group_to_patient")
					.ParentKeyColumn("ref_group")
					.ChildKeyColumn("ref_patient")
					.Cascade.SaveUpdate().LazyLoad();

				// The remaining sets use Cascade.None, so saving a group writes only their link
				// rows, not the linked employees, job titles or teams.
				HasManyToMany(x => x.Employees)
					.ParentKeyColumn("ref_group")
					.ChildKeyColumn("ref_employee")
					.Table("patient_group_to_employee")
					.Cascade.None();

				HasManyToMany(x => x.Specialists)
					.ParentKeyColumn("ref_group")
					.ChildKeyColumn("ref_dict_job_title")
					.Table("patient_group_to_dict_job_title")
					.Cascade.None();

				HasManyToMany(x => x.EmployeeTeams)
					.ParentKeyColumn("ref_group")
					.ChildKeyColumn("ref_team")
					.Table("employee_team_to_patient_group")
					.Cascade.None();
			}
		}

		public virtual int Id { get; set; }
		/// <summary>
		/// Stays empty until SetDocumentIdentifier assigns it; once it is set, that method leaves
		/// it unchanged.
		/// </summary>
		public virtual string DocumentId { get; set; }
        public virtual int Status { get; set; }
        public virtual int Priority { get; set; }
		public virtual DateTime? DateFrom { get; set; }
		public virtual DateTime? DateTo { get; set; }

		public virtual DictionaryBranch Branch { get; set; }
		public virtual DictionaryRoom Room { get; set; }
		public virtual string NoteForLineUp { get; set; }
		public virtual string NoteForAccess { get; set; }
		public virtual string Wrote { get; set; }

        public virtual ISet<Employee> Employees { get; set; }
		public virtual ISet<DictionaryJobTitle> Specialists { get; set; }
		public virtual ISet<EmployeeTeam> EmployeeTeams { get; set; }
		public virtual ISet<Patient> Patients { get; set; }
	}
}
