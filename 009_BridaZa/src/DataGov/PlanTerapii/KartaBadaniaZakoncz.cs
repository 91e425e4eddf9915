/*
 * Card that finishes a therapy plan in two steps, an activation panel followed by a yes/no
 * question. BeforeShowEvent first returns a message when the therapy is already finished, is in
 * preview mode, or the patient was deleted. Both panels are built on first use and reused, so
 * their click handlers are attached only once. Answering TAK marks the study finished, saves it
 * and refreshes the card.
 */
using BridaZa.DataGov.BadanieContent;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Badania.Konwertery;
using BridaZa.Resources.Lang;
using System.Windows;

namespace BridaZa.DataGov.PlanTerapii
{
    public class KartaBadaniaZakoncz : KartaBadania
    {
        public KartaBadaniaZakoncz(BadanieViewModel badanie)
            : base(badanie, "Zatwierdz", "Zakończ")
        {

        }

        /// <summary>
        /// Cached panels, null until first needed.
        /// </summary>
        BCC_Uaktywnienie pytPocz;
        BCC_UaktywnieniePytanie pytOst;
        public override IBadanieContent BeforeShowEvent()
        {
            // Checks run in order and the first match wins; a finished study reports that even in
            // preview mode.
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
                return new BCC_MessageBox("Nie można zakończyć terapii, gdy pacjent został usunięty.");
            }

            if (pytPocz == null)
            {
                pytPocz = new BCC_Uaktywnienie();
                pytPocz.btUaktywnijSciezke.Click += new RoutedEventHandler(btPrzejdzDoZatwierdzenia_Click);
                pytPocz.MainTextTitle = "Zakończ plan terapii";
                pytPocz.AttentionText = TextDict.GetText("txtPlanTerapiiZakoncz");
            }
            return pytPocz;
        }
        void btPrzejdzDoZatwierdzenia_Click(object sender, RoutedEventArgs e)
        {
            if (pytOst == null)
            {
                pytOst = new BCC_UaktywnieniePytanie();
                pytOst.btNIE.Content = "NIE";
                pytOst.btNIE.Click += new RoutedEventHandler(btOst_Click);
                pytOst.btTAK.Content = "TAK";
                pytOst.btTAK.Click += new RoutedEventHandler(btOst_Click);
                pytOst.MainTextTitle = "Czy chcesz zakończyć terapię?";
                pytOst.AttentionText = TextDict.GetText("txtPlanTerapiiZakonczPotw");
            }
            Badanie.ChangeBadanieContent(pytOst);
        }
        void btOst_Click(object sender, RoutedEventArgs e)
        {
            if (pytOst == null) return;
            // Both buttons share this handler, so the sender tells the answers apart.
            if (sender == pytOst.btNIE)
            {
                // NIE returns to the first panel, setting it both as the study's content and as
                // the shown content.
                Badanie.BadanieContent = pytPocz;
                Badanie.ChangeBadanieContent(pytPocz);
            }
            else
            {
                // The state is changed before the save so that the stored record is finished; the
                // next BeforeShowEvent then returns the finished message.
                Badanie.ChangeBadanieState(BadanieStatus.Zakonczone);
                Badanie.SaveBadanieToBaseWithoutCheck();
                Badanie.RefreshCurrentKartaBadania();
            }
        }
    }
}
