/*
 * Builds a blank KOZE study form for printing. The constructor creates the main radio buttons, and
 * two of them get sub-buttons for card variants and age groups. PreparePrintPage reads the base
 * class's CurrentMainButton and CurrentButtonClick and matches them by reference against the
 * stored buttons. It then builds a fresh BadanieKOZE, finds or creates the matching card, sets its
 * age, prepares it and writes the signing examiner into its main row. Any failed step shows an
 * error box and returns null instead of a document.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General;
using BridaZa.Documents.Studies.StudyKOZE.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.Documents.Studies.StudyKOZE
{
    public class EmptyBadanieKOZE : EmptyBadanieClear
    {
        /// <summary>
        /// Main buttons are kept so PreparePrintPage can tell by reference which group the
        /// selection belongs to; only kozeOW and kozeOS own sub-buttons.
        /// </summary>
        private RadioButton kozeW;
        private RadioButton kozeP;
        private RadioButton kozeOW;
        private RadioButton kozeOS;

        public EmptyBadanieKOZE(IBridaZaWindow bridaZaWindow) : base(bridaZaWindow)
        {
            // TryFindResource returns null rather than throwing when the key is missing, so _style
            // can end up null.
            this._style = (Style)Application.Current.TryFindResource("RadioButtonStyleKOZE");

            this.kozeW = base.CreateRadioButton("KOZE-W", null);

            this.kozeOW = base.CreateRadioButton("KOZE-OW", null);
            // KOZE-OW sub-buttons end in an age digit from 1 to 3, which PreparePrintPage parses
            // from the button content.
            base.CreateSubRadioButton(this.kozeOW, "KOZE-OW1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOW, "KOZE-OW2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOW, "KOZE-OW3", "Od 3. do końca 15. roku życia", false);

            this.kozeOS = base.CreateRadioButton("KOZE-OS", null);
            // KOZE-OS sub-buttons are KOZE-, then a letter code, then an age digit from 1 to 4;
            // PreparePrintPage splits the content into both parts.
            base.CreateSubRadioButton(this.kozeOS, "KOZE-A1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-C1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-D1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-E1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-F1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-H/I1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-J1", "Od 1. do końca 11. miesiąca życia", false);
            base.CreateSubRadioButton(this.kozeOS, "", null, false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-A2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-C2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-D2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-E2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-F2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-H/I2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-J2", "Od 1. do końca 2. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "", null, false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-A3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-B3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-C3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-D3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-E3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-F3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-G3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-I3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-H3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-J3", "Od 3. do końca 9. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "", null, false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-A4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-B4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-C4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-D4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-E4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-F4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-G4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-H4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-I4", "Od 10. do końca 15. roku życia", false);
            base.CreateSubRadioButton(this.kozeOS, "KOZE-J4", "Od 10. do końca 15. roku życia", false);

            this.kozeP = base.CreateRadioButton("KOZE-P", null);
        }

        public override KDokument PreparePrintPage()
        {
            // Both captions are used only to build the header/subHeader error code shown when the
            // card can't be produced.
            string header = base.CurrentMainButton.Content.ToString();
            string subHeader = base.CurrentButtonClick.Content.ToString();

            // Each call builds a new study in Create mode with a new row; that row's date_create
            // is what the KOZE-P branch counts back from.
            BadanieKOZE badanieKOZE = new BadanieKOZE(base.BridaZaWindow, DocumentOpenMode.Create, null);
            badanieKOZE.CreateNewBadanieRow(null);

            KartaBadania kartaBadania = null;

            // KOZE-W and KOZE-P are matched on the clicked button itself, while KOZE-OW and
            // KOZE-OS are matched on the main button, so any of their sub-buttons selects the
            // branch.
            if (base.CurrentButtonClick == this.kozeW)
            {
                // FirstOrDefault leaves kartaBadania null when no card has this code, and the
                // check below then reports it.
                kartaBadania = badanieKOZE.KartyBadania.FirstOrDefault(x => x.KartaCode == "KOZE-W");
            }
            else if (base.CurrentButtonClick == this.kozeP)
            {
                // The birth date is set exactly seven years before the row's creation date before
                // WiekMetrykalnyAccept is called.
                badanieKOZE.WiekMetryka.BirdDate = badanieKOZE.CurrentBadanieRow.date_create.AddYears(-7);
                badanieKOZE.WiekMetrykalnyAccept();

                kartaBadania = badanieKOZE.FindKarta("KZ-P");
            }
            else if (base.CurrentMainButton == this.kozeOW)
            {
                kartaBadania = new KartaBadaniaKOZEOW(badanieKOZE);

                string wiek = base.CurrentButtonClick.Content.ToString();
                int wiekPosition;

                // Only the last character is parsed, so KOZE-OW3 gives 3; if it isn't a digit,
                // SetKozeWiekMetryka is not called.
                if(int.TryParse(wiek[wiek.Length - 1].ToString(), out wiekPosition) == true)
                {
                    badanieKOZE.SetKozeWiekMetryka(wiekPosition);
                }

            }
            else if (base.CurrentMainButton == this.kozeOS)
            {
                string kartaCode = base.CurrentButtonClick.Content.ToString();

                // Substring(5, Length - 6) drops the five-character KOZE- prefix and the trailing
                // age digit: KOZE-H/I2 (9 chars) gives Substring(5, 3) = H/I, and KOZE-A1 gives A.
                kartaBadania = new KartaBadaniaKOZEOS(badanieKOZE, kartaCode.Substring(5, kartaCode.Length - 6));

                string wiek = base.CurrentButtonClick.Content.ToString();
                int wiekPosition;

                if (int.TryParse(wiek[wiek.Length - 1].ToString(), out wiekPosition) == true)
                {
                    badanieKOZE.SetKozeWiekMetryka(wiekPosition);
                }
            }

            // Null here means that no branch matched or that the KOZE-W lookup found nothing.
            if(kartaBadania == null)
            {
                MessageBox.Show("Dokument nie został poprawnie utworzony.\n\nKod błędu: %1.".Replace("%1", header + "/" + subHeader), "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            badanieKOZE.CurrentKarta = kartaBadania;

            kartaBadania.PrepareDocument();

            // If PrepareDocument left no main row, there is nowhere to store the examiner, so
            // printing stops.
            if(kartaBadania.DbKartaMainRow == null)
            {
                MessageBox.Show("Dokument nie został poprawnie utworzony.\n\nKod błędu: %1.".Replace("%1", header + "/" + subHeader), "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            kartaBadania.DbKartaMainRow.osoba_badajaca = base.GetUserNameForSigniungCards();
            kartaBadania.DbKartaMainRow.certyfikat_badajacego = base.GetUserCertyfikatForSigniungCards(DocumentType.KOZE);

            // The Is...Null checks come first because reading a null typed-DataSet column throws;
            // both name and certificate must be non-empty for the document to be returned.
            if (kartaBadania.DbKartaMainRow.Isosoba_badajacaNull() == true || kartaBadania.DbKartaMainRow.osoba_badajaca.Length == 0 ||
                kartaBadania.DbKartaMainRow.Iscertyfikat_badajacegoNull() == true || kartaBadania.DbKartaMainRow.certyfikat_badajacego.Length == 0)
            {
                MessageBox.Show("Nie można wydrukować dokumentu ponieważ nie jesteś zalogowany lub nie masz przypisanego certyfikatu.", "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            return kartaBadania.Dokument;
        }
    }
}
