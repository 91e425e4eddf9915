/*
 * Wraps one dict_job_title row with a name and a kind, checking only that the name is filled in
 * and not left as "<wpisz nazwę>". A row whose kind is KIND_NOT_EDITABLE is made read-only during
 * construction, after which SetProperty drops every write to it, including writes to Kind.
 */
using DalbeBex.Common.Extensions;
using System;
using static KDictionaries.Database.KDictionariesDataSet;

namespace KDictionaries.ViewModels.EntityVM
{
    public class JobTitleEditableVM : EditableEntityVM<dict_job_titleRow>
    {
        public const int KIND_SPECIALISED = 0;
        public const int KIND_ADMINISTRATIVE = 1;
        public const int KIND_NOT_EDITABLE = 2;

        public JobTitleEditableVM(dict_job_titleRow entity, IEditableEntityCollection parent) : base(entity, parent)
        {
            // Kind is read from the row after the base constructor has already validated it.
            if (Kind == KIND_NOT_EDITABLE)
            {
                this.IsReadOnly = true;
            }
        }

        public int Id
        {
            get => GetProperty<int>("id");
        }

        public string Name
        {
            get => GetProperty<string>("name");
            set => SetProperty("name", value);
        }

        public int Kind
        {
            get => GetProperty<int>("kind");
            set => SetProperty("kind", value);
        }

        public override string GetErrorMessage()
        {
            string er = null;
            if (string.IsNullOrWhiteSpace(this.Name) || string.Equals(this.Name, "<wpisz nazwę>", System.StringComparison.CurrentCultureIgnoreCase))
            {
                er = er.AddLine("Wpisz nazwę specjalności.");
            }
            return er;
        }
    }
}
