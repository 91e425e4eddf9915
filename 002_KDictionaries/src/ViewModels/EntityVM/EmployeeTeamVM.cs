/*
 * Wraps one dict_employee_team row for grid editing and validation, the same way as the branch
 * rows. A name change fills the short name with up to four upper-case initials only while the
 * short name is still the literal "...". GetErrorMessage requires a team name and a short name no
 * longer than four characters.
 */
using System.Data;
using System.Linq;
using DalbeBex.Common.Extensions;
using System;

namespace KDictionaries.ViewModels.EntityVM
{
    using static KDictionaries.Database.KDictionariesDataSet;

    public class EmployeeTeamVM : EditableEntityVM<dict_employee_teamRow>
    {
        public EmployeeTeamVM(dict_employee_teamRow entity, IEditableEntityCollection parent) : base(entity, parent)
        {
        }

        public int Id
        {
            get => GetProperty<int>("id");
        }

        public string Name
        {
            get => GetProperty<string>("name");
            // OnNameChanged runs only after a real change of the name has been written to the row
            // and announced.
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
                er = er.AddLine("Wpisz nazwę zespołu.");
            }
            // "..." is treated as no short name; the four-character limit below is checked on its
            // own, so a long short name reports only the length problem.
            if (string.IsNullOrWhiteSpace(this.ShortName) || string.Equals(this.ShortName, "...", System.StringComparison.CurrentCultureIgnoreCase))
            {
                er = er.AddLine("Wpisz skrót nazwy zespołu.");
            }
            if (!string.IsNullOrWhiteSpace(this.ShortName) && this.ShortName.Length > 4)
            {
                er = er.AddLine("Skrót nazwy zespołu może mieć maksymalnie 4 znaki.");
            }
            return er;
        }

        private void OnNameChanged()
        {
            if (this.ShortName == "..." && !string.IsNullOrWhiteSpace(this.Name))
            {
                // Pieces come from splitting on space, comma, hyphen and dot with empties removed,
                // e.g. "day care team" gives DCT and "a-b-c-d-e" gives ABCD. A name of separators
                // only, like ",.", leaves the short name unchanged.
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
