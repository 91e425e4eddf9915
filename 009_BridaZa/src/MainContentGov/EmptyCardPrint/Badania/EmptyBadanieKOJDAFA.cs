/*
 * Builds a blank KOJD examination card for printing. The constructor adds four styled radio
 * buttons. PreparePrintPage maps the selected button to one card of a freshly created study,
 * prepares that card for display, stamps the signing user and returns its document. If no card
 * matches or no signer name is available, it shows a message and returns null.
 */
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.EmptyCardPrint.Badania
{
    public class EmptyBadanieKOJDAFA : EmptyBadanieClear
    {
        /// <summary>
        /// Button references are kept so PreparePrintPage can recognise the selection by reference
        /// comparison with CurrentButtonClick or CurrentMainButton.
        /// </summary>
        RadioButton kojdW = null;
        RadioButton kojdAfaI = null;
        RadioButton kojdAfaII = null;
        RadioButton kojdPBM = null;

        public EmptyBadanieKOJDAFA( IBridaZaWindow bridaZaWindow )
            : base( bridaZaWindow )
        {
            // The style is set before the buttons are created, presumably so that
            // CreateRadioButton can apply it to each one.
            _style = ( Style )Application.Current.TryFindResource( "RadioButtonStyleKOJD_AFA" );
            kojdW = CreateRadioButton( "KOJD-W" );
            kojdAfaI = CreateRadioButton( "KOJD-AFA-I" );
            kojdAfaII = CreateRadioButton( "KOJD-AFA-II" );
            kojdPBM = CreateRadioButton( "KOJD-AGA-PBM" );
        }

        private void EmptyBadanieKOLD_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            switch ( e.PropertyName )
            {
                case "Click":
                    break;

                case "GetUnderGroup":
                    break;
            }
        }

        public override KDokument PreparePrintPage()
        {
            var mainButtonName = CurrentMainButton.Name;
            var clickButtonName = "";
            // A new study opened in CreateNew mode gets a fresh study row before any card is
            // looked up.
            var badanie = new BridaZa.DataGov.BadanieKOJD( BridaZaWindow, DocumentOpenMode.CreateNew );
            badanie.CreateNewBadanieRow();
            KartaBadania karta = null;
            // The W and PBM buttons are matched against CurrentButtonClick, the two AFA buttons
            // against CurrentMainButton. If none matches, karta stays null and the error branch
            // below runs.
            if ( CurrentButtonClick == kojdW )
            {
                karta = badanie.KartyBadania.FirstOrDefault( x => x is BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW );
            }
            else if ( CurrentMainButton == kojdAfaI )
            {
                // Runs the activation command first, then looks the card up by its code.
                badanie.ActivateCardICommand.Execute( badanie );
                karta = badanie.FindKarta( "KOJDA1" );
            }
            else if ( CurrentMainButton == kojdAfaII )
            {
                badanie.ActivateCardIICommand.Execute( badanie );
                karta = badanie.FindKarta( "KOJDA2" );
            }
            else if ( CurrentButtonClick == kojdPBM )
            {
                karta = badanie.FindKarta( "KOJDAP" );
            }
            if ( karta == null )
            {
                // The error code is the main button's name joined by a slash to clickButtonName.
                MessageBox.Show( "Dokument nie został poprawnie utworzony.\n\nKod błędu: %1."
                    .Replace("%1", mainButtonName + "/" + clickButtonName), "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand );
                return null;
            }
            badanie.CurrentKarta = karta;
            karta.BeforeShowEvent();
            if ( karta.DbKartaMainRow != null )
            {
                // The signer name is written into the card row first. A null or empty value then
                // aborts printing.
                karta.DbKartaMainRow.osoba_badajaca = GetUserNameForSigniungCards();
                if ( karta.DbKartaMainRow.Isosoba_badajacaNull() || karta.DbKartaMainRow.osoba_badajaca.Length == 0 )
                {
                    MessageBox.Show( "Nie można wydrukować dokumentu ponieważ nie jesteś zalogowany lub nie masz przypisanego certyfikatu.", "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand );
                    return null;
                }
            }
            return karta.Dokument;
        }
    }
}
