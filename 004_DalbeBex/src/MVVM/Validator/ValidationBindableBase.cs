/*
 * Base for view models that report validation errors to WPF bindings through INotifyDataErrorInfo,
 * backed by a ValidatorHelper created in the constructor. Each property change notification
 * reaches OnPropertyChanged, which asks the validator to check either the changed property or
 * every rule, depending on the validator's flags. The validator reports changed errors through
 * FoundError, which this class turns into a HasErrors notification, an ErrorsChanged event and a
 * CanExecute refresh of Prism commands exposed as properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

using DalbeBex.Common;
using DalbeBex.Language;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace DalbeBex.MVVM.Validator
{
	public abstract class ValidationBindableBase : BindableBase, INotifyDataErrorInfo
	{
		#region Pola

		public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

		#endregion Pola
		#region Property

		public IValidatorHelper? Validator { get; protected set; }

		/// <summary>
		/// Wskazuje czy występuje jakiś błąd walidacji.
		/// 
		/// Po uruchomienie zwraca false - ponieważ jeszcze nie ma wywołanego zdarzenie formatu.
		/// </summary>
		public virtual bool HasErrors { get { return (Validator?.HasErrors).GetValueOrDefault(false); } }

		#endregion Property

		#region Konstruktors

		public ValidationBindableBase() : base()
		{
			Validator = new ValidatorHelper();
			Validator.FoundError += RaiseErrorsChanged;
		}

		#endregion Konstruktors
		#region Metody

		/// <summary>
		/// Returns null if Validator has been set to null; otherwise the error texts stored for
		/// that property.
		/// </summary>
		public IEnumerable GetErrors(string? propertyName)
		{
			return (Validator?.GetErrors(propertyName));
		}

		protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
		{
			return base.SetProperty<T>(ref storage, value, propertyName);
		}

		protected override bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string? propertyName = null)
		{
			return base.SetProperty<T>(ref storage, value, onChanged, propertyName);
		}

		/// <summary>
		/// Reflection reads every public property, so any Prism command whose CanExecute depends on
		/// HasErrors re-queries without being refreshed by hand.
		/// </summary>
		private void RaiseErrorsChanged(object? sender, string propertyName)
		{
			RaisePropertyChanged("HasErrors"); // powoduje aktualizowanie się kontrolki po pojawieniu się błędów, ale nie podaje, jakie.
			ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));

			foreach (PropertyInfo prop in this.GetType().GetProperties())
			{
				if (prop.GetValue(this) is DelegateCommandBase command)
				{
					command.RaiseCanExecuteChanged();

				}
			}
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			base.OnPropertyChanged(args);
			// The HasErrors notification comes from RaiseErrorsChanged during validation;
			// validating again on it would, with SetPropertyAllValidate on, start ValidateAll from
			// inside a validation.
			if (args.PropertyName == "HasErrors")
			{
				return;
			}
			if (Validator == null)
			{
				return;
			}
			// When both flags are true, the full validation wins and the single-property check is
			// skipped.
			if (Validator.SetPropertyAllValidate)
			{
				this.Validator.ValidateAll();
				return;
			}
			else if (Validator.SetActivePropertyValidate)
			{
				Validator.Validate(args.PropertyName);
			}
		}

		#endregion Metody
	}
}
