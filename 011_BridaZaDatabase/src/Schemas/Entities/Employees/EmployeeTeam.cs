/*
 * Maps a team record in employee_team: document id, status, priority, optional date range,
 * dictionary team type, optional room, two notes and author text, plus sets of employees, patient
 * groups and patients. Each set uses its own join table, which the team owns without Inverse, so
 * saving the team writes the join rows, while Cascade.None leaves the linked entities unsaved.
 * EmployeeTeamToEmployee, EmployeeTeamToPatient and EmployeeTeamToPatientGroup map the same three
 * join tables as entities with composite keys.
 */
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Patients;
using System;
using System.Collections.Generic;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    public class EmployeeTeam : IEntityId, IEntityDocumentId
    {
        public virtual int Id { get; set; }
        public virtual string DocumentId { get; set; }
        public virtual int Status { get; set; }
        public virtual int Priority { get; set; }
        public virtual DateTime? DateFrom { get; set; }
        public virtual DateTime? DateTo { get; set; }
        public virtual DictionaryEmployeeTeam DictionaryEmployeeTeam { get; set; }
        public virtual DictionaryRoom? Room { get; set; }
        public virtual string NoteForLineUp { get; set; }
        public virtual string NoteForAccess { get; set; }
        public virtual string Wrote { get; set; }
        public virtual ISet<Employee>? Employees { get; set; }
        public virtual ISet<PatientGroup>? PatientGroups { get; set; }
        public virtual ISet<Patient>? Patients { get; set; }

        public EmployeeTeam() { }

        internal class EmployeeTeamMap : ClassMap<EmployeeTeam>
        {
            public EmployeeTeamMap()
            {
                this.Table("employee_team");
                // Identity makes the database assign the key on insert, so NHibernate inserts the
                // row as soon as the team is saved in order to learn its Id.
                this.Id(x => x.Id).Column("id").GeneratedBy.Identity();
                this.Map(x => x.DocumentId).Column("document_id");
                this.Map(x => x.Status).Column("status");
                this.Map(x => x.Priority).Column("priority");
                this.Map(x => x.Wrote).Column("wrote");
                this.Map(x => x.DateFrom).Column("date_from");
                this.Map(x => x.DateTo).Column("date_to");
                // Property and column names differ here: NoteForAccess uses attention_for_access
                // and NoteForLineUp uses attention_for_lineup.
                this.Map(x => x.NoteForAccess).Column("attention_for_access");
                this.Map(x => x.NoteForLineUp).Column("attention_for_lineup");
                this.References(x => x.DictionaryEmployeeTeam).Column("ref_dict_employee_team");
                this.References(x => x.Room).Column("ref_dict_room");
                // Employee.EmployeeTeams maps this same join table from the employee side, also
                // without Inverse.
                this.HasManyToMany(x => x.Employees).ParentKeyColumn("ref_team").ChildKeyColumn("ref_employee")
                    .Table("employee_team_to_employee").Cascade.None();
                this.HasManyToMany(x => x.PatientGroups).ParentKeyColumn("ref_team")
                    .ChildKeyColumn("ref_group")
                    .Table("employee_team_to_patient_group").Cascade.None();
                this.HasManyToMany(x => x.Patients).ParentKeyColumn("ref_team")
                    .ChildKeyColumn("ref_patient")
                    .Table("employee_team_to_patient").Cascade.None();
            }
        }
    }
}
