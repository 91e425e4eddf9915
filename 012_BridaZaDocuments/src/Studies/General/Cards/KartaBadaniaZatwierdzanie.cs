/*
 * Presents the step that locks a study's documents. BeforeShowEvent turns the current study row's
 * status into a status message or the lock form, and the form's Submit event chooses between
 * locking as completed, after an error check, and locking as unfinished with a reason. The chosen
 * status waits in _selectSaveType until TAK validates the study, changes its state, saves it and
 * refreshes the view. NIE only refreshes. UpdateHelpView copies error help items into the form.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using BridaZa.DataGov.BadanieContent;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.Studies.General.Cards
{
    /// <summary>
    /// Karta zatwierdzania - nie ma żadnych danych - nowa karta zawsze tworzona pusta
    /// </summary>
    public class KartaBadaniaZatwierdzanie : KartaBadania
    {
        /// <summary>
        /// Created on the first show that reaches the form, so Submit is subscribed only once.
        /// </summary>
        private BCC_KartaZatwierdzania _karta;
        /// <summary>
        /// Set in the Submit handler and applied in btTAK_Click.
        /// </summary>
        private BadanieStatus _selectSaveType;

        public KartaBadaniaZatwierdzanie(BadanieViewModel badanie)
            : base(badanie, "Zatwierdz", "Zablokuj dokumenty", 0)
        {
        }

        /// <summary>
        /// Zdarzenie wywoływane przed pokazaniem karty na kontrolce
        /// </summary>
        /// <returns></returns>
        public override IBadanieContent BeforeShowEvent()
        {
            // Returns null when there is no study row or the status is unknown. A W_TOKU study in
            // preview mode gets a message; otherwise the lock form is shown.
            if (Badanie.CurrentBadanieRow == null)
                return null;            
            switch (Badanie.CurrentBadanieRow.status)
            {
                case "ZAT_ZAK":
                    return new BCC_MessageBox("[b]Zablokowane, wykonane[/b][/br][/br]Dokumenty zostały zablokowane i\u00A0oznaczone jako badanie wykonane.");
                case "ZAT_NZAK":
                    return new BCC_MessageBox("[b]Zablokowane, niedokończone[/b][/br][/br]Dokumenty zostały zablokowane i\u00A0oznaczone jako badanie niedokończone. Powód niedokończenia:[/br][i]" + Badanie.BadanieRowView["przyczynaZakonczenia"].ToString() + "[/i]");
                case "W_TOKU":
                    if (Badanie.IsPreviewMode)
                        return new BCC_MessageBox("[b]Status[/b][/br][/br]Badanie jest w trybie podglądu.[/br]Nie można wprowadzać zmian do dokumentu.");
                    break;
                default:
                    return null;
            }
            if (_karta == null)
            {
                _karta = new BCC_KartaZatwierdzania(Badanie);
                _karta.Submit += _karta_Submit;
            }
            return _karta;
        }

        void _karta_Submit(object sender, PropertyChangedEventArgs e)
        {
            // "ButtonSaveCorrect" leads to the completed lock. Any other property name leads to
            // the unfinished lock.
            if (e.PropertyName == "ButtonSaveCorrect")
            {
                if (_karta.HasError()) //jeżeli są błędy, ma się przenieś do tych błędów
                {
                    _karta.SetViewControl();
                    return;
                }
                BCC_UaktywnieniePytanie frm = new BCC_UaktywnieniePytanie();
                _selectSaveType = BadanieStatus.ZatwierdzoneZakonczone;
                frm.MainTextTitle = "Czy chcesz zablokować dokumenty?";
                frm.AttentionText = "Wybranie opcji TAK spowoduje zablokowanie dokumentów i oznaczenie jako wykonane.\n\nDokumenty będzie można jedynie przeglądać, bez możliwości dokonywania zmian.";
                frm.btNIE.Click += btNIE_Click;
                frm.btTAK.Click += btTAK_Click;

                Badanie.ChangeBadanieContent(frm);
            }
            else
            {
                BCC_KartaZatwierdzaniaTextBoxPytanie frm = new BCC_KartaZatwierdzaniaTextBoxPytanie();
                _selectSaveType = BadanieStatus.ZatwierdzoneNiezakonczone;
                frm.MainTextTitle = "Czy chcesz zablokować dokumenty oznaczając je jako niedokończone?";
                frm.AttentionText = "Wybranie opcji TAK spowoduje zablokowanie badania i oznaczenie go jako niedokończone.\n\nDokumenty będzie można jedynie przeglądać, bez możliwości dokonywania zmian.\nPrzed zablokowaniem dokumentów proszę wypisać powód zablokowania badania niedokończonego.";
                // The two-way binding writes the typed reason straight into the study row's
                // przyczynaZakonczenia, which the ZAT_NZAK message later displays.
                Binding bind = new Binding("przyczynaZakonczenia") { Source = Badanie.BadanieRowView, Mode = BindingMode.TwoWay };
                frm.SetBinding(BCC_KartaZatwierdzaniaTextBoxPytanie.MessageTextProperty, bind);
                frm.btNIE.Click += btNIE_Click;
                frm.btTAK.Click += btTAK_Click;
                Badanie.ChangeBadanieContent(frm);
            }
        }

        void btTAK_Click(object sender, RoutedEventArgs e)
        {
            // An empty string means the study can be saved. Otherwise the text is shown and the
            // status is left unchanged.
            string mess = Badanie.CanSaveBadanieToBase();
            if (mess.Length > 0)
            {
                MessageBox.Show(mess, "Zablokuj dokumenty", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The state changes before saving so that the stored row carries the new status. The
            // refresh then shows the matching status message.
            Badanie.ChangeBadanieState(_selectSaveType);
            Badanie.SaveBadanieToBaseWithoutCheck();
            Badanie.RefreshCurrentKartaBadania();
        }

        void btNIE_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the current card's normal view. _selectSaveType is overwritten by the
            // next Submit.
            Badanie.RefreshCurrentKartaBadania();
        }

        /// <summary>
        /// Aktualizuje widok tutaj jest silnik pomocy
        /// </summary>
        public override void UpdateHelpView()
        {
            base.UpdateHelpView();
            if (_karta != null)
            {
                // Errors are cleared before being re-added, so repeated calls do not stack
                // duplicates. This is skipped until the form exists.
                _karta.ErrorClear();
                foreach (var v in Badanie.HelpManager.GetListHelpCard(KartaElementPomocyTyp.Error))
                    _karta.ErrorAdd(v.CreateWindowForInformation());
            }
        }
    }
}
