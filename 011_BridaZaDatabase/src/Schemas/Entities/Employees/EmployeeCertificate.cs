/*
 * Maps one employee certificate, a document type plus a number, to employee_certificate and ties
 * it to a single employee through ref_employee.
 */
using FluentNHibernate.Mapping;

namespace BridaZa.Database.Schemas.Entities.Employees
{
    public class EmployeeCertificate : IEntityId
    {
        public virtual int Id { get; set; }
        public virtual string DocumentType { get; set; }
        public virtual string CertificateNumber { get; set; }
        public virtual Employee Employee { get; set; }
        public EmployeeCertificate() { }

        internal class EmployeeCertificateMap : ClassMap<EmployeeCertificate>
        {
            public EmployeeCertificateMap()
            {
                this.Table("employee_certificate");
                this.Id(x => x.Id).Column("id");
                this.Map(x => x.CertificateNumber).Column("certificate_number");
                this.Map(x => x.DocumentType).Column("document_type");
                // Employee.Certificates is Inverse, so this reference alone supplies ref_employee;
                // a certificate added to that set without Employee set leaves the column unfilled.
                this.References(x => x.Employee).Column("ref_employee");
            }
        }
    }
}
