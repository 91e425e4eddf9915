/*
 * Pairs an employee with a job title for transfer. FillToTransfer builds each side through its own
 * CreateData factory, and ToEntity converts each side into a new entity.
 */
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Dictionaries;

namespace BridaZa.Database.Schemas.Transfers.Employees
{
    public class EmployeeProfessionData : ValidationTransferData<EmployeeProfession>
    {
        private EmployeeData employee;
        private DictionaryJobTitleData profession;

        public EmployeeData Employee
        {
            get => employee;
            set => SetProperty(ref employee, value);
        }
        public DictionaryJobTitleData Profession
        {
            get => profession;
            set => SetProperty(ref profession, value);
        }

        protected internal override EmployeeProfession ToEntity(EmployeeProfession employeeProfession, params object[] parameters)
        {
            if (Id >= 0)
                employeeProfession.Id = Id;
            // Employee and Profession must both be set before this call, since each is
            // dereferenced. Each call creates new Employee and DictionaryJobTitle entities rather
            // than reusing ones on employeeProfession.
            employeeProfession.Employee = employee.ToEntity(new Employee());
            employeeProfession.Profession = profession.ToEntity(new DictionaryJobTitle());

            return employeeProfession;
        }

        protected internal override void FillToTransfer(EmployeeProfession source, params object[] param)
        {
            Id = source.Id;
            // Builds a full EmployeeData, including its validation, from the related employee
            // entity.
            Employee = EmployeeData.CreateData(source.Employee);
            Profession = DictionaryJobTitleData.CreateData(source.Profession);
        }
    }
}
