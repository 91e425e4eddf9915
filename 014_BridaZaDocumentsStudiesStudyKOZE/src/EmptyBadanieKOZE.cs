/*
 * Offers blank KOZE forms for printing. Top-level radio buttons for W, OW, OS and P are shown, and
 * OW and OS carry one sub-button per form and age group. PreparePrintPage builds a fresh
 * BadanieKOZE with a new study row and finds or constructs the card for the chosen button. It sets
 * an age where the form needs one and prepares the card's document. It stamps the signing user's
 * name and certificate, and on any failure shows a message and returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Documents.General;
using BridaZa.Database;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Studies.General;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.Documents.Studies.StudyKOZE.v1
{
    public class EmptyBadanieKOZE : EmptyBadanieClear
    {
        RadioButton kozeW;
        RadioButton kozeP;
        RadioButton kozeOW;
        RadioButton kozeOS;
        public EmptyBadanieKOZE(Stuff.Services.IBridaZaWindow bridaZaWindow)
            : base(bridaZaWindow)
        {
            // Falls back to null when the application has no such style resource.
            _style = System.Windows.Application.Current.TryFindResource("RadioButtonStyleKOZE") as Style;

            kozeW = CreateRadioButton("KOZE-W", null);


            kozeOW = CreateRadioButton("KOZE-OW", null);
            // The last character of each sub-button label (1 to 3 here, 1 to 4 for KOZE-OS) is
            // read back in PreparePrintPage as the age value.
            CreateSubRadioButton(kozeOW, "KORP-OW1", "Od 1. do końca 11. miesiąca życia", false);
            CreateSubRadioButton(kozeOW, "KORP-OW2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOW, "KORP-OW3", "Od 3. do końca 15. roku życia", false);

            kozeOS = CreateRadioButton("KOZE-OS", null);
            #region KOZE-OS
            //110
            CreateSubRadioButton(kozeOS, "KOZE-A1", "Od 1. do końca 11. miesiąca życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-C1", "Od 1. do końca 11. miesiąca życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-D1", "Od 1. do końca 11. miesiąca życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-E1", "Od 1. do końca 11. miesiąca życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-F1", "Od 1. do końca 11. miesiąca życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-IH1", "Od 1. do końca 11. miesiąca życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-J1", "Od 1. do końca 11. miesiąca życia", false);
            // Entries with an empty label and no description sit between the age groups.
            CreateSubRadioButton(kozeOS, "", null, false);
            //120
            CreateSubRadioButton(kozeOS, "KOZE-A2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-C2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-D2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-E2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-F2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-IH2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-J2", "Od 1. do końca 2. roku życia", false);
            CreateSubRadioButton(kozeOS, "", null, false);
            //130
            CreateSubRadioButton(kozeOS, "KOZE-A3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-B3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-C3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-D3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-E3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-F3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-G3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-I3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-H3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-J3", "Od 3. do końca 9. roku życia", false);
            CreateSubRadioButton(kozeOS, "", null, false);
            //140
            CreateSubRadioButton(kozeOS, "KOZE-A4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-B4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-C4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-D4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-E4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-F4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-G4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-H4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-I4", "Od 10. do końca 15. roku życia", false);
            CreateSubRadioButton(kozeOS, "KOZE-J4", "Od 10. do końca 15. roku życia", false);
            #endregion

            kozeP = CreateRadioButton("KOZE-P", null);
        }
        public override BridaZa.Documents.General.KDokument PreparePrintPage()
        {
            var buttonMain = CurrentMainButton.Content.ToString();
            var buttonClick = (CurrentButtonClick).Content.ToString();
            // A new study object and row are created on every print, so nothing from an open study
            // is used.
            var bridaza_view = new BadanieKOZE(BridaZaWindow);
            bridaza_view.CreateNewBadanieRow();
            KartaBadania kartaBadania = null;
            if (CurrentButtonClick == kozeW)
            {
                // W and P are chosen by the button clicked, while OW and OS are chosen by the
                // parent button of the clicked sub-button.
                kartaBadania = bridaza_view.FindKarta("KP-W");
            }
            else if (CurrentButtonClick == kozeP)
            {
                // The P form gets a birth date 7 years before the new row's creation date, which
                // is then accepted as the study age.
                bridaza_view.WiekMetryka.BirdDate = bridaza_view.CurrentBadanieRow.date_create.AddYears(-7);
                bridaza_view.WiekMetrykalnyAccept();
                kartaBadania = bridaza_view.FindKarta(KartaCodesKOZE.KOZE_P);
            }
            else if (CurrentMainButton == kozeOW)
            {
                // KOZE-OW is not in the initial card list, so it is constructed here rather than
                // found.
                kartaBadania = new StudyKOZE.v1.Cards.KartaBadaniaKOZEOW(bridaza_view);
                var str = CurrentButtonClick.Content.ToString();
                int value;
                // For "KORP-OW3" the trailing 3 sets the 8-year age. A label without a trailing
                // digit leaves the age unset.
                if (int.TryParse(str[str.Length - 1].ToString(), out value))
                    bridaza_view.SetKozeWiekMetryka(value);
            }
            else if (CurrentMainButton == kozeOS)
            {
                var str = CurrentButtonClick.Content.ToString();
                // The code drops the five-character "KOZE-" prefix and the trailing age digit. For
                // example, "KOZE-IH2" (length 8) gives Substring(5, 2) = "IH", and the age value
                // is 2.
                kartaBadania = new StudyKOZE.v1.Cards.KartaBadaniaKOZEOS(bridaza_view, str.Substring(5, str.Length - 6));
                int value;
                if (int.TryParse(str[str.Length - 1].ToString(), out value))
                    bridaza_view.SetKozeWiekMetryka(value);
            }

            if (kartaBadania == null)
            {
                // The error code is the main button label and the clicked button label joined by
                // "/".
                MessageBox.Show("Dokument nie został poprawnie utworzony.\n\nKod błędu: %1.".Replace("%1", buttonMain + "/" + buttonClick), "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
            // The card is made current before its document is prepared.
            bridaza_view.CurrentKarta = kartaBadania;
            kartaBadania.PrepareDocument();
            if (kartaBadania.DbKartaMainRow == null)
            {
                MessageBox.Show("Dokument nie został poprawnie utworzony.\n\nKod błędu: %1.".Replace("%1", buttonMain + "/" + buttonClick), "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
            kartaBadania.DbKartaMainRow.osoba_badajaca = GetUserNameForSigniungCards();
            kartaBadania.DbKartaMainRow.certyfikat_badajacego = GetUserCertyfikatForSigniungCards(DocumentType.KOZE);
            // Printing is refused when the user name or certificate is null or empty.
            if (kartaBadania.DbKartaMainRow.Isosoba_badajacaNull() || kartaBadania.DbKartaMainRow.osoba_badajaca.Length == 0
                || kartaBadania.DbKartaMainRow.Iscertyfikat_badajacegoNull() || kartaBadania.DbKartaMainRow.certyfikat_badajacego.Length == 0)
            {
                MessageBox.Show("Nie można wydrukować dokumentu ponieważ nie jesteś zalogowany lub nie masz przypisanego certyfikatu.", "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }
            return kartaBadania.Dokument;
        }
    }
}
