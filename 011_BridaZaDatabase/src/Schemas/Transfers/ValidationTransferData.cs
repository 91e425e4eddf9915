using BridaZa.Database.Schemas.Entities;
using BridaZa.Stuff.Providers.Database;
using DalbeBex.MVVM.Validator;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.ComponentModel;

namespace BridaZa.Database.Schemas.Transfers
{
    /// <summary>
    /// A transfer copy whose properties are checked by the rules added to its Validator, as in
    /// ValidationBindableBase: errors show through INotifyDataErrorInfo.
    /// </summary>
    public abstract class ValidationTransferData<T> : TransferData<T>, IValidationTransferData
        where T : class, IEntityId
    {
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        [JsonIgnore]
        public IValidatorHelper Validator { get; protected set; }

        [JsonIgnore]
        public virtual bool HasErrors => (Validator?.HasErrors).GetValueOrDefault(false);

        protected ValidationTransferData()
        {
            Validator = new ValidatorHelper();
            Validator.FoundError += RaiseErrorsChanged;
        }

        /// <summary>
        /// Adds the copy's validation rules; the base has none.
        /// </summary>
        public virtual void InitializeValidationRule(string connectionString = null)
        {
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return Validator?.GetErrors(propertyName);
        }

        private void RaiseErrorsChanged(object sender, string propertyName)
        {
            RaisePropertyChanged(nameof(HasErrors));
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            // Raising HasErrors must not start the validation again.
            if (args.PropertyName == nameof(HasErrors) || Validator == null) return;
            if (Validator.SetPropertyAllValidate)
                Validator.ValidateAll();
            else if (Validator.SetActivePropertyValidate)
                Validator.Validate(args.PropertyName);
        }
    }
}
