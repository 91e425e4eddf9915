/*
 * Wraps one dict_branch row for grid editing and validation. When the name changes while the short
 * name still holds the literal "...", it fills the short name with up to four upper-case initials
 * of the name. GetErrorMessage then requires a name and a short name of at most four characters.
 */
using System.Data;
using System.Linq;
using DalbeBex.Common.Extensions;
using System;

namespace KDictionaries.ViewModels.EntityVM
{
    using static KDictionaries.Database.KDictionariesDataSet;

    public class BranchEditableVM : EditableEntityVM<dict_branchRow>
    {
        public BranchEditableVM(dict_branchRow entity, IEditableEntityCollection parent) : base(entity, parent)
        {
        }

        public int Id
        {
            get => GetProperty<int>("id");
        }

        public string Name
        {
            get => GetProperty<string>("name");
            // With OnNameChanged passed in, the base SetProperty runs it only when the name really
            // changed, after the new value is written and announced.
            set => SetProperty("name", value, OnNameChanged);
        }

        public string Description
        {
            get => GetProperty<string>("description");
            set => SetProperty("description", value);
        }

        public string ShortName
        {
            get => GetProperty<string>("short_name");
            set => SetProperty("short_name", value);
        }

        public int Status
        {
            get => GetProperty<int>("status");
            set => SetProperty("status", value);
        }

        public override string GetErrorMessage()
        {
            string er = null;
            if (string.IsNullOrWhiteSpace(this.Name) || string.Equals(this.Name, "<wpisz nazwę>", System.StringComparison.CurrentCultureIgnoreCase))
            {
                er = er.AddLine("Wpisz nazwę grupy.");
            }
            // "..." counts as a missing short name. The length check below is separate: "..." has
            // three characters, so it gets only the missing message, while a five-character short
            // name gets only the length message.
            if (string.IsNullOrWhiteSpace(this.ShortName) || string.Equals(this.ShortName, "...", System.StringComparison.CurrentCultureIgnoreCase))
            {
                er = er.AddLine("Wpisz skrót nazwy grupy.");
            }
            if (!string.IsNullOrWhiteSpace(this.ShortName) && this.ShortName.Length > 4)
            {
                er = er.AddLine("Skrót nazwy grupy może mieć maksymalnie 4 znaki.");
            }
            return er;
        }

        private void OnNameChanged()
        {
            if (this.ShortName == "..." && !string.IsNullOrWhiteSpace(this.Name))
            {
                // Splitting on space, comma, hyphen and dot drops empty pieces, so "north east
                // branch office" gives NEBO and "sales-dept" gives SD. A name made only of
                // separators, such as "-.", yields no words and leaves the short name as it is.
                var t = this.Name.Split(new char[] { ' ', ',', '-', '.' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length < 1)
                    return;
                var shortS = string.Concat(t.Select(x => x[0])).ToUpper();
                var shortS2 = shortS.Substring(0, System.Math.Min(4, shortS.Length));
                this.ShortName = shortS2;
            }
        }
    }
}
