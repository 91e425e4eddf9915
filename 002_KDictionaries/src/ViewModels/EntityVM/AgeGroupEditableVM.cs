/*
 * Wraps one dict_age_group row so a grid can edit its name and age range, reading and writing the
 * "id", "name", "age_from" and "age_to" columns through the base class helpers. GetErrorMessage
 * reports the row's problems to the base validation.
 */
using DalbeBex.Common.Extensions;

namespace KDictionaries.ViewModels.EntityVM
{
    using static KDictionaries.Database.KDictionariesDataSet;

    public class AgeGroupEditableVM : EditableEntityVM<dict_age_groupRow>
    {
        public AgeGroupEditableVM(dict_age_groupRow entity, IEditableEntityCollection parent) : base(entity, parent)
        {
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

        public int AgeFrom
        {
            get => GetProperty<int>("age_from");
            set => SetProperty("age_from", value);
        }

        public int AgeTo
        {
            get => GetProperty<int>("age_to");
            set => SetProperty("age_to", value);
        }

        /// <summary>
        /// Every failing check adds its own line; er stays null when all pass, which the base class
        /// reads as no error. A name equal to "&lt;wpisz nazwę&gt;" in any letter case counts as
        /// missing. Equal bounds pass, so AgeFrom 5 with AgeTo 5 is valid, while 6 with 5 fails.
        /// Empty age cells read as 0.
        /// </summary>
        public override string GetErrorMessage()
        {
            string er = null;
            if (string.IsNullOrWhiteSpace(this.Name) || string.Equals(this.Name, "<wpisz nazwę>", System.StringComparison.CurrentCultureIgnoreCase))
            {
                er = er.AddLine("Wpisz nazwę grupy wiekowej.");
            }
            if (this.AgeFrom > this.AgeTo)
            {
                er = er.AddLine("Wartość \"Wiek Do\" nie może być mniejsza od \"Wiek Od\".");
            }
            return er;
        }
    }
}
