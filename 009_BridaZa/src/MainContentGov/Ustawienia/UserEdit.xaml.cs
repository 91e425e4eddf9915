using System.Data;
using System.Windows.Controls;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.MainContentGov.Ustawienia
{
    /// <summary>
    /// The account data of a user (login, names, e-mail, password twice, roles) over the user's row view; in the
    /// summary step of the first user the data are shown read-only for a last look.
    /// </summary>
    public partial class UserEdit : UserControl
    {
        public const string PASSWORD_DONT_MATCH = "Podane hasła nie są takie same.";
        public const string USER_ACCOUNT = "Konto użytkownika";

        public IDatabaseProvider DatabaseProvider { get; set; }

        private WorkTypeEnum workType = WorkTypeEnum.FirstUser;
        public WorkTypeEnum WorkType
        {
            get => workType;
            set
            {
                workType = value;
                bool summary = value == WorkTypeEnum.FirtUserSummary;
                tbLogin.IsReadOnly = tbFirstname.IsReadOnly = tbSurname.IsReadOnly = tbEmail.IsReadOnly = summary;
                spPasswords.IsEnabled = radioUserAdmin.IsEnabled = radioUserAll.IsEnabled = !summary;
            }
        }

        public UserEdit()
        {
            InitializeComponent();
        }

        /// <summary>An empty text when the account data are complete, else what is missing.</summary>
        public string CheckFields()
        {
            var row = DataContext as DataRowView;
            if (row == null || string.IsNullOrWhiteSpace(row["Nazwa"] as string))
                return "Podaj login użytkownika.";
            if (string.IsNullOrWhiteSpace(row["Imie"] as string) || string.IsNullOrWhiteSpace(row["Nazwisko"] as string))
                return "Podaj imię i nazwisko użytkownika.";
            return string.Empty;
        }
    }
}
