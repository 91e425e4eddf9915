/*
 * Builds a blank KOLD examination card for printing. The constructor loads the age-sphere
 * definitions from an application resource. It adds top-level radio buttons with sub-buttons for
 * each sphere and for the PRE variants. PreparePrintPage reads the selected button, gives a new
 * study a birth date that lands in the chosen age range, and creates the matching card. It then
 * stamps signer name and certificate and returns the card's document. A null return means no card
 * matched or signing data was missing.
 */
using System;
using System.Linq;
using BridaZa.Documents.General;
using System.Windows;
using BridaZa.Stuff.Services;


using BridaZa.Stuff.General;

using BridaZa.Documents.Studies.General;

using System.Windows.Controls.Primitives;
using System.Windows.Controls;

using BridaZa.DataGov;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.KOLD;
using BridaZa.DataGov.General.Primitive;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.Documents;
using BridaZa.Documents.Studies;
using BridaZa.Stuff.General.Documents;
using System.Windows.Resources;

namespace BridaZa.MainContentGov.EmptyCardPrint.Badania
{
    public class EmptyBadanieKOLD : EmptyBadanieClear
    {
        RadioButton koldW = null;
        RadioButton koldA = null;
        RadioButton koldP = null;
        RadioButton koldPREAG = null;
        RadioButton koldPREP = null;
        RadioButton koldExt = null;
        /// <summary>
        /// Age spheres loaded once in the constructor. Each sphere's AgeName labels a sub-button
        /// and is used again in PreparePrintPage to find the sphere for a click. Setting a
        /// different value raises a property change.
        /// </summary>
        KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection SferyWiekowe
        {
            get { return _SferyWiekowe; }
            set
            {
                if ( Equals( _SferyWiekowe, value ) ) return;
                _SferyWiekowe = value;
                OnPropertyChanged( () => SferyWiekowe );
            }
        }
        KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection _SferyWiekowe = null;

        public EmptyBadanieKOLD( IBridaZaWindow bridaZaWindow )
            : base( bridaZaWindow )
        {
            // The definition URI is built from the KOLD study type under the card-definition
            // resource folder.
            if ( SferyWiekowe == null )
                SferyWiekowe = KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection.Load( DocumentVersions.StreamFromResource( DocumentVersions.CreateUriToDefinition( DocumentVersions.GetPathForAgeFile( DocumentType.StudyKOLDType, -2 ), "pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/" ) ) );
            _style = ( Style )Application.Current.TryFindResource( "RadioButtonStyleKOLD" );
            koldW = CreateRadioButton( "KOLD-W", null );
            koldA = CreateRadioButton( "KOLD-A", null );

            // Every sphere becomes a sub-button under KOLD-A, labelled with its AgeName.
            foreach ( var sfera in SferyWiekowe.Ages )
            {
                CreateSubRadioButton( koldA, sfera.AgeName, null, false );
            }

            koldP = CreateRadioButton( "KOLD-P", null );
            koldPREP = CreateRadioButton( "KOLD-PRE-P", null );
            koldPREAG = CreateRadioButton( "KOLD-PRE-A/F", null );
            // The A, B, C and F sub-buttons end in the letter that PreparePrintPage reads back as
            // the PRE sphere.
            CreateSubRadioButton( koldPREAG, "KOLD-PRE-A", null, false );

            CreateSubRadioButton( koldPREAG, "KOLD-PRE-B", null, false );


            CreateSubRadioButton( koldPREAG, "KOLD-PRE-C", null, false );

            CreateSubRadioButton( koldPREAG, "KOLD-PRE-F", null, false );
            koldExt = CreateRadioButton( "Karty\nuzupełniające", null );
            // Supplementary cards list only spheres with ShowInYear set, and skip the one whose
            // From is 2.
            foreach ( var sfera in SferyWiekowe.Ages )
            {
                if ( sfera.ShowInYear )
                {
                    if ( sfera.ShowInYear && sfera.From == 2 ) continue;
                    CreateSubRadioButton( koldExt, sfera.AgeName, null, false );
                }
            }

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
            var badanie = new BadanieKOLD( BridaZaWindow, DocumentOpenMode.CreateNew );
            badanie.CreateNewBadanieRow();


            KartaBadania karta = null;
            if ( CurrentButtonClick == koldW )
            {
                karta = badanie.CreateNewCard( StudyCardTypes.TypeW );
            }
            else
            if ( CurrentMainButton == koldA )
            {
                // This assumes the clicked content equals some AgeName, because sfera is used
                // without a null check.
                var sfera = SferyWiekowe.Ages.FirstOrDefault( x => x.AgeName == CurrentButtonClick.Content.ToString() );
                badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.data_badania.AddDays( -1 );
                // The birth date is placed From units plus two days before the exam date: years
                // when ShowInYear is set, otherwise months. For example, From = 6 with ShowInYear
                // false gives six months and two days before data_badania.
                if ( sfera.ShowInYear )
                {
                    badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.data_badania.AddYears( -sfera.From ).AddDays( -2 );
                }
                else
                {
                    badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.data_badania.AddMonths( -sfera.From ).AddDays( -2 );
                }
                // Accepting the age and then updating the age bracket follows the birth-date
                // assignment, so the card is created for the bracket derived from it.
                badanie.WiekMetrykalnyAccept();
                badanie.UpdateCurrentPrzedzialWiekowy();
                karta = badanie.CreateNewCard( StudyCardTypes.TypeA );
            }
            else
            if ( CurrentButtonClick == koldP )
            {
                // Unlike the A branch, the date here is counted from date_create, seven years
                // back. AnalysisCards runs before the P card is created.
                badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.date_create.AddYears( -7 );
                badanie.WiekMetrykalnyAccept();
                badanie.UpdateCurrentPrzedzialWiekowy();

                badanie.AnalysisCards();

                karta = badanie.CreateNewCard( StudyCardTypes.TypeP );
            }
            else
            if ( CurrentButtonClick == koldPREP )
            {
                // The path is set to PRE before the secondary card is created. The card is then
                // found by the code KartaBadaniaKartaPreP derives from the study.
                badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.date_create.AddYears( -10 );
                badanie.WiekMetrykalnyAccept();
                badanie.UpdateCurrentPrzedzialWiekowy();
                badanie.UpdateViewControls();
                badanie.KartaBadaniaChoicePath.SetPath( KartaPathType.PathPRE );
                badanie.CreateSecondaryCard();
                karta = badanie.FindKarta( KartaBadaniaKartaPreP.GetCardCode( badanie ) );
            }
            else
                if ( CurrentMainButton == koldPREAG )
            {
                // Takes the last character of the clicked label; for "KOLD-PRE-B" this is 'B'.
                var c = CurrentButtonClick.Content.ToString()[ CurrentButtonClick.Content.ToString().Length - 1 ];
                badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.date_create.AddYears( -10 );
                badanie.WiekMetrykalnyAccept();
                badanie.UpdateCurrentPrzedzialWiekowy();
                badanie.UpdateViewControls();
                badanie.KartaBadaniaChoicePath.SetPath(KartaPathType.PathPRE);
                // The sphere letter is queued before the TypePreXX card is created.
                badanie.SphereForGenerateCardPRE.Add(c.ToString());
                karta = badanie.CreateNewCard( StudyCardTypes.TypePreXX );
            }
            else
                if ( CurrentMainButton == koldExt )
            {
                // The supplementary card is constructed directly rather than through
                // CreateNewCard, so it is added to KartyBadania by hand after the age is set.
                karta = new KartaBadaniaKOLDExtPages( badanie );
                var sfera = SferyWiekowe.Ages.FirstOrDefault( x => x.AgeName == CurrentButtonClick.Content.ToString() );
                badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.data_badania.AddDays( -1 );
                if ( sfera.ShowInYear )
                {
                    badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.data_badania.AddYears( -sfera.From ).AddDays( -2 );
                }
                else
                {
                    badanie.WiekMetryka.BirdDate = badanie.CurrentBadanieRow.data_badania.AddMonths( -sfera.From ).AddDays( -2 );
                }
                badanie.WiekMetrykalnyAccept();
                badanie.UpdateCurrentPrzedzialWiekowy();
                badanie.KartyBadania.Add( karta );
            }
            // The error code joins the main button's name and clickButtonName with a slash.
            if ( karta == null )
            {
                MessageBox.Show( "Dokument nie został poprawnie utworzony.\n\nKod błędu: %1."
                    .Replace( "%1", mainButtonName + "/" + clickButtonName ), "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand );
                return null;
            }
            badanie.CurrentKarta = karta;
            karta.BeforeShowEvent();
            if ( karta.DbKartaMainRow != null )
            {
                karta.DbKartaMainRow.osoba_badajaca = GetUserNameForSigniungCards();
                // Both the signer name and the KOLD certificate are written before the check. If
                // either is null or empty, printing is refused.
                karta.DbKartaMainRow.certyfikat_badajacego = GetUserCertyfikatForSigniungCards( DocumentType.StudyKOLDType );
                if ( karta.DbKartaMainRow.Iscertyfikat_badajacegoNull() || karta.DbKartaMainRow.certyfikat_badajacego.Length == 0 || karta.DbKartaMainRow.Isosoba_badajacaNull() || karta.DbKartaMainRow.osoba_badajaca.Length == 0 )
                {
                    MessageBox.Show( "Nie można wydrukować dokumentu ponieważ nie jesteś zalogowany lub nie masz przypisanego certyfikatu.", "Drukowanie", MessageBoxButton.OK, MessageBoxImage.Hand );
                    return null;
                }
            }
            return karta.Dokument;
        }
    }
}
