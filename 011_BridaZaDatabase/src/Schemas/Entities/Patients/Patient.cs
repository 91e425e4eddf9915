/*
 * Maps a patient to the pacjenci table with FluentNHibernate. It links the patient to one
 * extension record and to an age-group dictionary entry, and to three many-to-many sets:
 * employees, patient groups and employee teams. The extension is a one-to-one found through the
 * extension's own patient reference rather than a shared key, and saving a patient also saves it.
 * The three link tables are also mapped by PatientGroup and by the link classes in this namespace,
 * so their column names must stay the same in every mapping.
 */
using System;
using System.Collections.Generic;
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Stuff.Providers.Database.Schemas;

namespace BridaZa.Database.Schemas.Entities.Patients
{
    public class Patient : IEntityId, IPatientFullname
    {
		internal class PatientMap : ClassMap<Patient>
        {
            public PatientMap()
            {
                Table("pacjenci");
				Id(x => x.Id, "id").GeneratedBy.Identity();
				Map(x => x.Firstname, "imie");
                Map(x => x.Lastname, "nazwisko");
                Map(x => x.Sex, "Sex");
                Map(x => x.PESEL, "pesel");
				Map(x => x.DateOfBird, "data_urodzenia");
				Map(x => x.IsDeleted, "hidden");
				Map(x => x.DeletedInfo, "przyczynaUsuniecia");
				Map(x => x.DocumentNextNumber, "last_study_nr");
				Map(x => x.PlaceOfBird, "bird_place");
                Map(x => x.DateOfCreated, "created_date");
				Map(x => x.NumberOfFile, "number_file");
				Map(x => x.NumberOfFolder, "number_folder");
				Map(x => x.Status, "status");
                Map(x => x.DateOfUpdated, "updated_date");
				Map(x => x.Nationality, "nationality");

				// PropertyRef makes NHibernate find the extension through its ref_patient column,
				// which points back here, so PatientExtension.Patient must be set for the link to
				// load.
				HasOne(x => x.PatientExtension)
					.PropertyRef(x => x.Patient)
					.Cascade.SaveUpdate();
				
				// The age group loads eagerly with the patient, so it can still be read after the
				// session closes.
				References(x => x.AgeGroup).Column("ref_age_group_id").Not.LazyLoad();
				
				// Cascade.None means saving a patient writes only the link rows, never the
				// employees, groups or teams themselves, so those must already be persisted.
				HasManyToMany(x => x.Employees)
					.Table("patient_employee")
					.ParentKeyColumn("ref_patient")
					.ChildKeyColumn("ref_employee")
					.Cascade.None();
				
				HasManyToMany(x => x.PatientGroups)
					.Table("patient_group_to_patient")
					.ParentKeyColumn("ref_patient")
					.ChildKeyColumn("ref_group")
					.Cascade.None();
				
				HasManyToMany(x => x.EmployeeTeams)
					.Table("employee_team_to_patient")
					.ParentKeyColumn("ref_patient")
					.ChildKeyColumn("ref_team")
					.Cascade.None();
			}
		}

		public virtual int Id { get; set; }
		public virtual string Firstname { get; set; }
		public virtual string Lastname { get; set; }
        public virtual byte Sex { get; set; }
		public virtual string PESEL { get; set; }
		public virtual DateTime? DateOfBird { get; set; }
        public virtual bool IsDeleted { get; set; }
		public virtual string DeletedInfo { get; set; }
		public virtual long DocumentNextNumber { get; set; }
		public virtual string PlaceOfBird { get; set; }
        public virtual DateTime? DateOfCreated { get; set; }
        public virtual DateTime? DateOfUpdated { get; set; }
        public virtual string NumberOfFile { get; set; }
		public virtual string NumberOfFolder { get; set; }
		public virtual int Status { get; set; }
		public virtual string Nationality { get; set; }
	
		public virtual PatientExtension PatientExtension { get; set; }
		
		public virtual DictionaryAgeGroup AgeGroup { get; set; }
		
		public virtual ISet<Employee> Employees { get; set; }
		
		public virtual ISet<PatientGroup> PatientGroups { get; set; }
		
		public virtual ISet<EmployeeTeam> EmployeeTeams { get; set; }
    }
}
