using BridaZa.Documents.General;

namespace BridaZa.Documents.Studies.General.Cards
{
    class KartaBadaniaKartaW : DataGov.KORP.Ogolne.KartaBadaniaOgolnaWywiad
    {
        /// <summary>
        /// The general interview card is built with the fixed string "KARTA-W".
        /// </summary>
        public KartaBadaniaKartaW(BadanieViewModel badanie)
            : base(badanie, "KARTA-W")
        {
        }

    }
}
