/*
 * Supplies the card whose content is a BCC_Podrecznik. On each show it creates that control once
 * and then reuses it, and it hides the control's error element when PDFs can be opened.
 */
using DalbeBex.Dokumenty.Pdf;
using BridaZa.DataGov.BadanieContent;
using BridaZa.MainContentGov.Badania;


namespace BridaZa.DataGov.KORP
{
    public class KartaBadaniaPodrecznik : KartaBadania
    {
        private BCC_Podrecznik _karta;
        public KartaBadaniaPodrecznik(BridaZa.MainContentGov.Badania.BadanieViewModel badanie) : base(badanie, "Zatwierdz", "Podręcznik KORP", 0)
        {           
        }

        public override IBadanieContent BeforeShowEvent()
        {
            // The control is built on the first show only, so every later show returns the same
            // instance with its state kept.
            if(_karta == null)
            {
                _karta = new BCC_Podrecznik(Badanie);
            }
            if(CSharpClasses.Common.WPFCommonFunctions.CanOpenPDF())
            {
               _karta.Error.Visibility = System.Windows.Visibility.Collapsed;
            }
            return _karta;
        }
        public override void UpdateHelpView()
        {

        }
    }
}
