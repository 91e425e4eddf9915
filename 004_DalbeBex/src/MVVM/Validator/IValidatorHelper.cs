/*
 * Declares a validator for a view model. Rules are added per property through an expression, with
 * a predicate and an error text (plain or ILanguageText), and validation runs for one property or
 * all. Errors can be queried per property or in total, and other validators can be registered and
 * unregistered under this one.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DalbeBex.Language;

namespace DalbeBex.MVVM.Validator
{
    /// <summary>
    /// Rules per property of a view model, their failed results, and the validators registered under it.
    /// </summary>
    public interface IValidatorHelper
    {
        event EventHandler<string> FoundError;
        bool SetPropertyAllValidate { get; set; }
        bool SetActivePropertyValidate { get; set; }
        bool HasErrors { get; }
        IEnumerable<IValidatorHelper> RegisteredValidators { get; }
        void AddRule<T>(Expression<Func<T>> expression, Func<T, bool> match, string errorMessage);
        void AddRule<T>(Expression<Func<T>> expression, Func<T, bool> match, ILanguageText languageErrorText);
        IEnumerable<RuleResult> Validate(string propertyName);
        IEnumerable<string> GetErrors(string propertyName);
        void ValidateAll();
        IEnumerable<string> GetAllErrors();
        void RemoveAllRule();
        void RegisterValidator(IValidatorHelper validator);
        void UnregisterValidator(IValidatorHelper validator);
    }
}
