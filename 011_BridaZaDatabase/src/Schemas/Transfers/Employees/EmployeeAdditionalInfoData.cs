/*
 * Carries the editable attention notes of an employee's additional info between the
 * EmployeeAdditionalInfo entity and the editing layer. FillToTransfer copies Id and both notes out
 * of an entity, and ToEntity writes them back into the given entity and returns it. The Employee
 * reference takes part in neither direction, so callers set it themselves.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Validators;

namespace BridaZa.Database.Schemas.Transfers.Employees
{
    public class EmployeeAdditionalInfoData : TransferData<EmployeeAdditionalInfo>
    {

        private EmployeeData employee;

        public virtual EmployeeData Employee
        {
            get => employee;
            set => SetProperty(ref employee, value);
        }

        private string attentionForPosition;

        public virtual string AttentionForPosition
        {
            get => attentionForPosition;
            set => SetProperty(ref attentionForPosition, value);
        }

        private string attentionForAdministrationPosition;

        public virtual string AttentionForAdministrationPosition
        {
            get => attentionForAdministrationPosition;
            set => SetProperty(ref attentionForAdministrationPosition, value);
        }

        protected internal override EmployeeAdditionalInfo ToEntity(EmployeeAdditionalInfo entity, params object[] parameters)
        {
            // A negative Id leaves the target entity's own Id untouched; zero and above overwrite
            // it.
            if (Id >= 0) entity.Id = Id;
            entity.AttentionForAdministrationPosition = AttentionForAdministrationPosition;
            entity.AttentionForPosition = AttentionForPosition;
            return entity;
        }

        protected internal override void FillToTransfer(EmployeeAdditionalInfo source, params object[] param)
        {
            Id = source.Id;
            AttentionForAdministrationPosition = source.AttentionForAdministrationPosition;
            AttentionForPosition = source.AttentionForPosition;
        }
    }
}
