/*
 * Code-behind for the section of a KOSF card that holds the question rows in gridBW. Each user
 * change recounts the answers. When all 16 rows are answered, the correct count goes into the
 * card's KOSFPoziom, and its sentences are written to this section and to the summary section.
 * Otherwise the stored results and this section's result fields are cleared.
 */
using BridaZa.DataGov.KOSF.Elementy;
using BridaZa.Documents.Views.Cards.Elements;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KOSF.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KOSF.xaml
    /// </summary>
    public partial class KSekcja_KOSF : UserControl
    {
        private KartaBadaniaKOSF _kartaKOSF;
        public KartaBadaniaKOSF KartaBadaniaKOSF
        {
            get
            { return _kartaKOSF; }
        }

        public KSekcja_KOSF(KartaBadaniaKOSF kartaKOSF)
            :base()
        {
            _kartaKOSF = kartaKOSF;

            InitializeComponent();
        }

        public void SetTabIndexex()
        {
            // One counter numbers all answer fields, starting with badanieWstepne and then each
            // row. It then numbers the result fields in the same order. Passing it by ref makes
            // each control start from whatever value the previous one left.
            int tab = 101;
            badanieWstepne.SetAnsTabIndex(ref tab);

            foreach (var child in gridBW.Children)
            {
                var pytanie = child as KOSF_RowQuestion;
                if (pytanie != null)
                {
                    pytanie.SetAnsTabIndex(ref tab);
                }
            }
            
            badanieWstepne.SetResTabIndex(ref tab);

            foreach (var child in gridBW.Children)
            {
                var pytanie = child as KOSF_RowQuestion;
                if (pytanie != null)
                {
                    pytanie.SetResTabIndex(ref tab);
                }
            }
        }

       

        public void UpdateResultControls()
        {
            var itemsOK = 0;
            var itemsAll = 0;

            // Rows still marked "e" are counted as unanswered, and only "1" counts as a point.
            // Example: 16 answered rows, 11 of them "1", give 11 points.
            foreach (var child in gridBW.Children)
            {
                var pytanie = child as KOSF_RowQuestion;

                if (pytanie != null)
                {
                    if (pytanie.ResultAnswer == "1")
                    {
                        itemsOK++;
                    }
                    if (pytanie.ResultAnswer != "e")
                    {
                        itemsAll++;
                    }
                }
            }

            // UaktualnijWyniki must run before both GetString calls, which only read what it
            // stored.
            if (itemsAll == 16)
            {
                txtResultPoints.Text = itemsOK.ToString();

                _kartaKOSF.KOSFWynik.UaktualnijWyniki(itemsOK);

                txtResultLevel.Text = _kartaKOSF.KOSFWynik.GetStringOfPWSluchuFonemowegoMetrykalnego();

                _kartaKOSF.Sekcja_KOSF_Podsumowanie.uwagiWynik.Text = _kartaKOSF.KOSFWynik.GetStringOfPWiekuPSluchuFonemowegoZnalezionego();
            }
            else
            {
                // Clearing makes the card's KOSFPoziom report IsEmpty until every row is answered
                // again.
                _kartaKOSF.KOSFWynik.ClearWyniki();

                txtResultPoints.Text = "";
                txtResultLevel.Text = "";
            }
            
        }

        private void KOSF_RowQuestion_OnResultChangedByUser(object sender)
        {
            this.UpdateResultControls();
        }

        public bool CzyOdwodziedziWypelnione()
        {
            // The check stops at the first unanswered row. A grid without question rows counts as
            // filled.
            foreach (var child in gridBW.Children)
            {
                var pytanie = child as KOSF_RowQuestion;
                if (pytanie != null && pytanie.ResultAnswer == "e")
                {
                    return false;
                }
            }
            return true;
        }
    }
}
