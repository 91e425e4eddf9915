/*
 * Stores validation rules per property name, runs them and keeps the failing results in a Prism
 * ErrorsContainer. A view model adds rules with AddRule, then calls Validate for one property or
 * ValidateAll; each change the container reports is passed on through FoundError with the property
 * name. Other ValidatorHelper instances can be registered as children, and HasErrors, ValidateAll,
 * GetAllErrors and RemoveAllRule work on this one plus every validator reachable through those
 * links, visiting each only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using DalbeBex.Language;
using DalbeBex.Common;

using Prism.Mvvm;


using static System.Net.Mime.MediaTypeNames;

namespace DalbeBex.MVVM.Validator
{
	public class ValidatorHelper : IValidatorHelper
	{
		#region Pola
		public event EventHandler<string>? FoundError;

		/// <summary>
		/// Ustawienie SetPropertyAllValidate oznacza, że po każdej zmianie właściwości
		/// walidowane są wszystkie reguły wszystkich zarejestrowanych walidatorów.
		/// </summary>
		public bool SetPropertyAllValidate { get; set; }

		/// <summary>
		/// Po ustawieniu na true po zmianie właściwości walidowane są tylko reguły tej właściwości.
		/// </summary>
		public bool SetActivePropertyValidate { get; set; }

		public IEnumerable<IValidatorHelper> RegisteredValidators => validatorHelpers.AsEnumerable();
		/// <summary>
		/// Keyed by property name; it holds only failing results, because Validate stores nothing
		/// for passing rules.
		/// </summary>
		ErrorsContainer<RuleResult> errorsContainers;
		List<Rule>? rules = new List<Rule>();
		#endregion Pola
		#region Property
		List<ValidatorHelper> validatorHelpers = new List<ValidatorHelper>(); // lista zarejestrowanych walidatorów

		#endregion Property
		#region Metody
		/// <summary>
		/// Wskazuje czy występuje jakiś błąd walidacji.
		/// 
		/// Po uruchomienie zwraca false - ponieważ jeszcze nie ma wywołanego zdarzenie formatu.
		/// 
		/// Tworzy listę wszystkich walidatorów i wyszukuje czy jakikolwiek z tego walidatora zwraca HasErrors.
		/// 
		/// 
		/// </summary>
		public bool HasErrors
		{
			// Example: A registers B and B has an error on Name, so A.HasErrors is true even
			// though A's own container is empty.
			get
			{
				List<IValidatorHelper> validators = new List<IValidatorHelper>();
				FillListWithAllValidatorHelpers(validators);
				return validators.Any(x => (x is ValidatorHelper h) && h.errorsContainers.HasErrors);
			}
		}
		public ValidatorHelper()
		{
			errorsContainers = new ErrorsContainer<RuleResult>(RaiseErrorsChanged);
			validatorHelpers = new List<ValidatorHelper>();
			this.SetPropertyAllValidate = false;
			// By default only the rules of the changed property run.
			this.SetActivePropertyValidate = true;
		}

		public void AddRule<T>(Expression<Func<T>> expression, Func<T, bool> match, string errorMessage)
		{
			AddRule(expression, match, new LanguageTextString(errorMessage));
		}

		/// <summary>
		/// If no property name can be read from the expression, the rule is dropped without an
		/// error. Example: AddRule(() =&gt; Name, v =&gt; v.Length &gt; 0, text) stores a rule
		/// under "Name" that reads Name afresh on every check.
		/// </summary>
		public void AddRule<T>(Expression<Func<T>> expression, Func<T, bool> match, ILanguageText languageErrorText)
		{
			string? propName = PropertyAccessHelper.GetPropertyName(expression);
			Func<T> valueFunctionReader = expression.Compile();
			if (string.IsNullOrEmpty(propName) == false)
			{
				Rule r = new Rule(propName, () => match(valueFunctionReader()), languageErrorText);
				// Parametrem funkcji match jest aktualna wartość właściwość która trzeba sprawdzić.
				this.rules!.Add(r);
			}
		}

		/// <summary>
		/// Runs only the rules of this property; a property with no rules, or with all rules
		/// passing, has its errors cleared and returns null. Failing results replace, not extend,
		/// what was stored before.
		/// </summary>
		public IEnumerable<RuleResult>? Validate(string propertyName)

		{
			List<RuleResult> list = new List<RuleResult>();
			foreach (var rule in rules!.Where(x => x.PropertyName == propertyName))
			{
				RuleResult er = new RuleResult(rule.RuleCheckFunction(), rule.ErrorText.GetText());
				if (er.IsValid == false)
				{
					list.Add(er);
				}
			}
			if (list.Any())
			{
				errorsContainers.SetErrors(propertyName, list);
				return list;
			}
			else
			{
				errorsContainers.ClearErrors(propertyName);
				return null;
			}
		}

		public IEnumerable<string?> GetErrors(string? propertyName)
		{
			return errorsContainers.GetErrors(propertyName).Select(x => x.ErrorText);
		}

		private void RaiseErrorsChanged(string propertyName)
		{
			FoundError?.Invoke(this, propertyName);
		}

		/// <summary>
		/// Validate runs once per rule, so a property with two rules is validated twice; the second
		/// run stores the same result.
		/// </summary>
		public void ValidateAll()
		{
			List<IValidatorHelper> validators = new List<IValidatorHelper>();
			FillListWithAllValidatorHelpers(validators);

			foreach (object obj in validators)
			{
				if (obj is ValidatorHelper validator)
				{
					foreach (Rule rule in validator.rules!)
					{

						validator.Validate(rule.PropertyName);
					}
				}
			}
		}

		/// <summary>
		/// An iterator: nothing is read until the caller enumerates, and the errors returned are
		/// those stored at that moment.
		/// </summary>
		public IEnumerable<string?> GetAllErrors()
		{
			List<IValidatorHelper> validators = new List<IValidatorHelper>();
			FillListWithAllValidatorHelpers(validators);

			foreach (object obj in validators)
			{
				if (obj is ValidatorHelper validator)
				{
					foreach (KeyValuePair<string, List<RuleResult>> list in validator.errorsContainers.GetErrors())
					{
						foreach (var m in list.Value)
						{
							yield return m.ErrorText;
						}


					}
				}
			}
		}

		/// <summary>
		/// Depth-first walk; the Contains check stops cycles, e.g. A registers B and B registers A.
		/// </summary>
		private void FillListWithAllValidatorHelpers(List<IValidatorHelper> validators)
		{
			if (validators.Contains(this))
			{
				return;
			}
			validators.Add(this);

			foreach (var item in validatorHelpers)
			{
				item.FillListWithAllValidatorHelpers(validators);
			}
		}

		public void RemoveAllRule()
		{
			List<IValidatorHelper> validators = new List<IValidatorHelper>();
			RemoveAllRule(validators);
		}

		private void RemoveAllRule(IList<IValidatorHelper> validators)
		{
			if (validators.Contains(this))
			{
				return;
			}
			validators.Add(this);

			rules!.Clear();

			foreach (var item in validatorHelpers)
			{
				if (item.rules!.Count > 0 || item != this)
				{
					// The shared visited list stops this recursion at validators already cleared.
					item.RemoveAllRule(validators);
				}
			}
		}

		public
		void RegisterValidator(IValidatorHelper? validator)
		{
			if (validator == this || validatorHelpers.Contains(validator))
			{
				return;
			}

			if (!validatorHelpers.Contains(validator))
			{
				if (validator == this || validatorHelpers.Contains(validator)) { return; }
				if (validator is ValidatorHelper helper) { validatorHelpers.Add(helper); }
			}
		}

		/// <summary>
		/// Removes only a direct link; validators reached through the removed one are no longer
		/// reached from here.
		/// </summary>
		public void UnregisterValidator(IValidatorHelper? validator)
		{
			if (validatorHelpers.Contains(validator))
			{
				validatorHelpers.Remove(validator as ValidatorHelper);
			}
		}

		#endregion Metody

	}

}
