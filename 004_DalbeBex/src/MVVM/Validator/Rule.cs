/*
 * Holds one validation rule: the property it belongs to, a parameterless check that returns true
 * when the value passes, and its error text.
 */
using System;

using DalbeBex.Language;

namespace DalbeBex.MVVM.Validator
{
    internal struct Rule
    {
        public Func<bool> RuleCheckFunction { get; private set; }
        public string PropertyName { get; private set; }
        public ILanguageText ErrorText { get; private set; }

        /// <summary>
        /// The math delegate reads the current property value itself, so RuleCheckFunction is
        /// called without arguments.
        /// </summary>
        public Rule(string propertyName, Func<bool> math, ILanguageText errorText)
        {
            this.PropertyName = propertyName;
            this.RuleCheckFunction = math;
            this.ErrorText = errorText;
        }
    }
}
