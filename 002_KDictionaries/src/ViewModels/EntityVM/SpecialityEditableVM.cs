/*
 * Wraps one speciality row for editing through name-based column access in the base class, and
 * flags a missing name as a validation error.
 */
using DalbeBex.Common.Extensions;
using KDictionaries.Database;
using System;

namespace KDictionaries.ViewModels.EntityVM
{
    public class SpecialityEditableVM : EditableEntityVM<KDictionariesDataSet.DictSpecialityRow>
    {
        public SpecialityEditableVM(KDictionariesDataSet.DictSpecialityRow entity, IEditableEntityCollection parent) : base(entity, parent)
        {
        }
        public int Id
        {
            get => GetProperty<int>("id");
        }
        public string Name
        {
            get => GetProperty<string>("name");
            set => SetProperty<string>("name", value, nameof(Name));
        }

        public override string GetErrorMessage()
        {
            string message = null;
            // Blank names and the placeholder from SpecialityModel.AddNewDirtyRow, compared
            // case-insensitively, are rejected.
            if (string.IsNullOrWhiteSpace(Name) || string.Equals(Name, "<wpisz nazwę>", StringComparison.CurrentCultureIgnoreCase))
            {
                message = message.AddLine($"Wpisz nazwę specjalności.");
            }
            // Stays null when the name is acceptable.
            return message;
        }
    }
}
