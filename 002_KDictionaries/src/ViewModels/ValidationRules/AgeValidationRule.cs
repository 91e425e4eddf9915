/*
 * Cell-level check on the raw age text before conversion. It runs AgeConverter.ConvertBack and
 * accepts the input only when the result is an Int32; any other result fails with the format hint.
 */
using System.Globalization;
using System.Windows.Controls;
using KDictionaries.ViewModels.Converters;

namespace KDictionaries.ViewModels.ValidationRules
{
    public class AgeValidationRule : ValidationRule
    {
        public AgeValidationRule()
        {
            // RawProposedValue makes the rule see the user's unconverted text.
            ValidationStep = ValidationStep.RawProposedValue;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var converter = new AgeConverter();
            if (converter.ConvertBack(value, typeof(string), null, cultureInfo) is System.Int32)
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false,
                    "Proszę podać poprawny wiek w formacie \"rok;miesiąc\" lub tylko \"rok\", np. 3;6");
        }
    }
}
