/*
 * Extends EmployeePrimary's id, uid and names with login, contact, role, status and hidden data,
 * plus linked professions, specialist groups, patients, patient groups, teams, certificates and
 * one additional-info record. The nested EmployeeMap maps it onto the same uzytkownicy table as
 * EmployeePrimaryMap, and repeats the inherited uid and name columns because it is a separate
 * ClassMap. Join-table collections that Employee owns write their rows when it is saved; the
 * Inverse ones must be changed from the other side.
 */
using FluentNHibernate.Mapping;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Patients;
using System;
using System.Collections.Generic;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    public class Employee : EmployeePrimary
    {
        public virtual string UserName { get; set; }
        public virtual string Phone { get; set; }
        public virtual string Email { get; set; }
        public virtual string Password { get; set; }
        public virtual DateTime? DateForPasswordChange { get; set; }
        public virtual DateTime DateCreated { get; set; }
        public virtual string Role { get; set; }
        public virtual int Status { get; set; }
        public virtual bool Hidden { get; set; }
        public virtual string HiddenDescription { get; set; }
        public virtual ISet<DictionaryJobTitle> Professions { get; set; }
        public virtual ISet<DictionarySpecialistGroup> SpecialistGroups { get; set; }
        public virtual ISet<Patient> Patients { get; set; }
        public virtual ISet<PatientGroup> PatientGroups { get; set; }
        public virtual ISet<EmployeeTeam> EmployeeTeams { get; set; }
        public virtual ISet<EmployeeCertificate> Certificates { get; set; }
        public virtual EmployeeAdditionalInfo EmployeeAdditionalInfo { get; set; }
        public Employee() : base() { }

        internal class EmployeeMap : ClassMap<Employee>
        {
            public EmployeeMap()
            {
                // No column name is given, so the key column takes the property name, Id, just as
                // in EmployeePrimaryMap.
                this.Id(x => x.Id);
                this.Map(x => x.Uid).Column("uid");
                this.Map(x => x.UserName).Column("nazwa");
                this.Map(x => x.FirstName).Column("imie");
                this.Map(x => x.LastName).Column("nazwisko");
                this.Map(x => x.Password).Column("haslo");
                this.Map(x => x.Phone).Column("phone");
                this.Map(x => x.Email).Column("email");
                this.Map(x => x.Hidden).Column("hidden");
                this.Map(x => x.DateForPasswordChange).Column("DatePwdChange");
                this.Map(x => x.Role).Column("Role");
                this.Map(x => x.HiddenDescription).Column("hidden_description");
                // Employee owns this join table; SaveUpdate saves new or changed dictionary
                // entries along with the employee but never deletes them.
                this.HasManyToMany(x => x.SpecialistGroups)
                    .ParentKeyColumn("ref_employee")
                    .ChildKeyColumn("ref_dict_specialist")
                    .Table("employee_specialist_group")
                    .Cascade.SaveUpdate();
                // Same pattern for professions, loaded only on first access; EmployeeProfession
                // maps the same employee_profession table as an entity of its own.
                this.HasManyToMany(x => x.Professions)
                    .LazyLoad()
                    .ParentKeyColumn("ref_employee")
                    .ChildKeyColumn("ref_dict_profession")
                    .Table("employee_profession")
                    .Cascade.SaveUpdate();
                // Inverse means ref_employee is written from EmployeeCertificate.Employee, so
                // every new certificate needs that property set; AllDeleteOrphan deletes
                // certificates removed from this set or left behind by a deleted employee.
                this.HasMany(x => x.Certificates)
                    .LazyLoad()
                    .KeyColumn("ref_employee")
                    .Cascade.AllDeleteOrphan()
                    .Inverse();
                // PropertyRef matches this one-to-one through EmployeeAdditionalInfo.Employee,
                // that is its ref_employee column, rather than through a shared primary key.
                this.HasOne(x => x.EmployeeAdditionalInfo)
                    .PropertyRef("Employee")
                    .LazyLoad()
                    .Cascade.AllDeleteOrphan();
                // Inverse with no cascade: changing this set from the employee side neither writes
                // patient_employee rows nor saves any patient.
                this.HasManyToMany(x => x.Patients)
                    .Table("patient_employee")
                    .ParentKeyColumn("ref_employee")
                    .ChildKeyColumn("ref_patient")
                    .Cascade.None()
                    .Inverse();
                this.HasManyToMany(x => x.PatientGroups)
                    .Table("patient_group_to_employee")
                    .ParentKeyColumn("ref_employee")
                    .ChildKeyColumn("ref_group")
                    .Inverse()
                    .Cascade.None();
                // Not Inverse, so adding or removing a team here writes employee_team_to_employee
                // rows; Cascade.None leaves the team entities themselves unsaved.
                this.HasManyToMany(x => x.EmployeeTeams)
                    .Table("employee_team_to_employee")
                    .ParentKeyColumn("ref_employee")
                    .ChildKeyColumn("ref_team")
                    .Cascade.None();
                this.Table("uzytkownicy");
            }
        }
    }
}
