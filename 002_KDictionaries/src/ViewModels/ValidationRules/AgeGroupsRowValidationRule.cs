/*
 * Row-level WPF validation for age group rows. Given a row's BindingGroup, it checks each bound
 * AgeGroupEditableVM's name and age range against the values about to be committed, and fails with
 * the first problem it finds.
 */
using System.Globalization;
using System.Windows.Controls;

namespace KDictionaries.ViewModels.ValidationRules
{
    using System.Windows.Data;
    using EntityVM;

    public class AgeGroupsRowValidationRule : ValidationRule
    {
        public AgeGroupsRowValidationRule()
        {
            // At this step values are converted but not yet written to the view model, so pending
            // edits have to be read from the group.
            ValidationStep = ValidationStep.ConvertedProposedValue;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var bindingGroup = (BindingGroup)value;
            foreach (var item in bindingGroup.Items)
            {
                var item2 = (AgeGroupEditableVM)item;
                string name;
                // TryGetValue yields the pending value of a field bound in the group; other fields
                // fall back to the item's current value. For example, editing only AgeTo to 3
                // while the stored AgeFrom is 5 fails below.
                if (bindingGroup.TryGetValue(item, nameof(AgeGroupEditableVM.Name), out var value1))
                    name = (string)value1;
                else
                    name = item2.Name;
                // Unlike GetErrorMessage, an empty name and the "<wpisz nazwę>" text get separate
                // messages here.
                if (string.IsNullOrWhiteSpace(name))
                {
                    return new ValidationResult(false, "Pole \"Nazwa\" nie może być puste!");
                }
                else
                {
                    if (string.Equals(name, "<wpisz nazwę>", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        return new ValidationResult(false, "Wpisz nazwę grupy!");
                    }
                }

                int ageFrom;
                if (bindingGroup.TryGetValue(item, nameof(AgeGroupEditableVM.AgeFrom), out var value2))
                    ageFrom = (int)value2;
                else
                    ageFrom = item2.AgeFrom;
                int ageTo;
                if (bindingGroup.TryGetValue(item, nameof(AgeGroupEditableVM.AgeTo), out var value3))
                    ageTo = (int)value3;
                else
                    ageTo = item2.AgeTo;
                if (ageFrom > ageTo)
                {
                    return new ValidationResult(false, "Wartość \"Wiek Do\" nie może być mniejsza od \"Wiek Od\".");
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}
