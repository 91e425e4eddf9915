/*
 * Wraps one patient-group row for editing, reading and writing its columns by name through the
 * base class. It reports a validation message when the group has no real name.
 */
using DalbeBex.Common.Extensions;
using KDictionaries.Database;
using System;

namespace KDictionaries.ViewModels.EntityVM
{
    public class PatientGroupEditableVM : EditableEntityVM<KDictionariesDataSet.DictPatientGroupRow>
    {
        public PatientGroupEditableVM(KDictionariesDataSet.DictPatientGroupRow entity, IEditableEntityCollection parent) : base(entity, parent)
        {
        }
        public int Id
        {
            // There is no setter, so the key cannot be changed through this wrapper.
            get => GetProperty<int>("id");
        }
        public string Name
        {
            get => GetProperty<string>("name");
            set => SetProperty<string>("name", value, nameof(Name));
        }
        public bool Enabled
        {
            get => GetProperty<bool>("enabled");
            set => SetProperty<bool>("enabled", value, nameof(Enabled));
        }
        public DateTime CreateTime
        {
            get => GetProperty<DateTime>("create_time");
            set => SetProperty<DateTime>("create_time", value, nameof(CreateTime));
        }

        public override string GetErrorMessage()
        {
            string message = null;
            // Whitespace-only names and the placeholder set by PatientGroupsModel.AddNewDirtyRow,
            // matched ignoring case, both count as missing.
            if (string.IsNullOrWhiteSpace(Name) || string.Equals(Name, "<wpisz nazwę>", StringComparison.CurrentCultureIgnoreCase))
            {
                message = message.AddLine($"Wpisz nazwę grupy.");
            }
            // Null means the row is valid.
            return message;
        }
    }
}
