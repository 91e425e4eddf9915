/*
 * Transfer object for an employee certificate: a document type code plus a certificate number,
 * mapped to and from the EmployeeCertificate entity. The type code is set through the constructor,
 * FillToTransfer or JSON, while the number stays freely editable. AddValidateRules must run after
 * Employee and the type code are set, because it reads both once when it builds the
 * certificate-number rule.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Validators;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using Newtonsoft.Json;
using System.Linq;

namespace BridaZa.Database.Schemas.Transfers.Employees
{
    public class EmployeeCertificateData : ValidationTransferData<EmployeeCertificate>, IEmployeeCertificateData
    {
        private string documentTypeCode;
        /// <summary>
        /// JsonProperty lets Json.NET fill this property through its protected setter.
        /// </summary>
        [JsonProperty]
        public string DocumentTypeCode
        {
            get => documentTypeCode;
            protected set => SetProperty(ref documentTypeCode, value);
        }

        private string certificateNumber;
        public string CertificateNumber
        {
            get => certificateNumber;
            set => SetProperty(ref certificateNumber, value);
        }

        private EmployeeData employee;
        public EmployeeData Employee
        {
            get => employee;
            set => SetProperty(ref employee, value);
        }

        public EmployeeCertificateData() { }

        public EmployeeCertificateData(string documentType)
        {
            this.DocumentTypeCode = documentType;
        }

        protected internal override EmployeeCertificate ToEntity(EmployeeCertificate entity, params object[] parameters)
        {
            if (Id >= 0) entity.Id = Id;

            // The owning employee entity comes from the first parameter of type Employee; without
            // one, entity.Employee keeps its current value.
            var employee = parameters.FirstOrDefault(x => x is BridaZa.Database.Schemas.Entities.Employees.Employee) as Employee;
            if (employee != null)
            {
                entity.Employee = employee;
            }
            entity.DocumentType = DocumentTypeCode;
            entity.CertificateNumber = CertificateNumber;
            return entity;
        }

        protected internal override void FillToTransfer(EmployeeCertificate source, params object[] param)
        {
            Id = source.Id;
            DocumentTypeCode = source.DocumentType;
            CertificateNumber = source.CertificateNumber;
        }

        public void AddValidateRules(IRequestServiceFactory requestServiceFactory)
        {
            // CertificateNumber is passed as a lambda and read at validation time, while the type
            // code and the employee Id (0 when Employee is null) are taken now.
            EmployeeValidator.AddRuleCorrectCertyficateNumber(Validator, ()=>CertificateNumber, this, documentTypeCode, Employee?.Id??0, requestServiceFactory);
            if (Employee != null) Employee.Validator.RegisterValidator(base.Validator);
        }

    }

   
}
