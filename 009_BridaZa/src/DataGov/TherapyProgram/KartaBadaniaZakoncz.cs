/*
 * Runs a two-step confirmation for finishing a therapy program. BeforeShowEvent returns a message
 * box if the program is already finished, in preview mode or its patient is in delete mode.
 * Otherwise it shows a first prompt whose button swaps in a yes/no prompt. Both prompts are built
 * once, kept in fields and reused. Answering no goes back to the first prompt; answering yes sets
 * the finished state, saves and refreshes the card.
 */
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.DataGov.BadanieContent;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.TherapyProgram
{
    public class KartaBadaniaZakoncz : BridaZa.Documents.General.KartaBadania
    {
        /// <summary>
        /// The first prompt is created on first show and reused when the user answers no.
        /// </summary>
        private BCC_Uaktywnienie pytPocz = null;
        /// <summary>
        /// The yes/no prompt stays null until the first prompt's button is clicked.
        /// </summary>
        private BCC_UaktywnieniePytanie pytOst = null;
        public KartaBadaniaZakoncz(BadanieViewModel badanie) : base(badanie, "Zatwierdz", "Zakończ", 0) { }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // The checks run in order, so an already finished program reports that even if it is
            // also in preview mode.
            if (Badanie.BadanieState == BadanieStatus.Zakonczone)
            {
                return new BCC_MessageBox("Terapia została już zakończona.");
            }

            if (Badanie.IsPreviewMode)
            {
                return new BCC_MessageBox("Nie można zakończyć terapii, gdy jest ona w trybie tylko do podglądu.");
            }

            if (Badanie.IsPatientDeleteMode)
            {
                return new BCC_MessageBox("Nie można zakończyć terapii, gdy pacjent jest nieaktywny.");
            }

            // The prompt is built lazily so the Click handler is attached only once, however often
            // the card is shown.
            if (pytPocz == null)
            {
                pytPocz = new BCC_Uaktywnienie();
                pytPocz.btUaktywnijSciezke.Click += btPrzejdzDoZatwierdzenia_Click;
                pytPocz.MainTextTitle = "Zakończ program terapii";
                pytPocz.AttentionText = LanguageDict.GetText("txtTherapyProgramZakoncz");
            }

            return pytPocz;
        }

        private void btPrzejdzDoZatwierdzenia_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (pytOst == null)
            {
                pytOst = new BCC_UaktywnieniePytanie();
                pytOst.btNIE.Content = "NIE";
                pytOst.btNIE.Click += btOst_Click;
                pytOst.btTAK.Content = "TAK";
                pytOst.btTAK.Click += btOst_Click;
                pytOst.MainTextTitle = "Czy chcesz zakończyć terapię?";
                pytOst.AttentionText = LanguageDict.GetText("txtTherapyProgramZakonczPotw");
            }

            Badanie.ChangeBadanieContent(pytOst, this);
        }

        private void btOst_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (pytOst == null) return;

            // Both buttons share this handler. Any sender other than the NIE button counts as
            // confirmation.
            if (sender == pytOst.btNIE)
            {
                Badanie.ChangeBadanieContent(pytPocz, this);
            }
            else
            {
                // The state is changed before the save call, so the save sees the finished status.
                Badanie.ChangeBadanieState(BadanieStatus.Zakonczone);
                Badanie.SaveBadanieToBaseWithoutCheck(false, true);
                Badanie.RefreshCurrentKartaBadania();
            }
        }
    }
}
