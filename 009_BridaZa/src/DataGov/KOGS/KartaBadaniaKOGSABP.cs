using BridaZa.DataGov.KOGS.Parts;
using BridaZa.DataGov.KOGS.Views;
using BridaZa.Documents.General;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.KOGS
{
    /// <summary>
    /// The summary (KS-ABP) of one part's test card: each sphere's points, classification and
    /// remarks, read from the part's levels. It keeps no data of its own.
    /// </summary>
    public class KartaBadaniaKOGSABP : PrimitiveKartaBadaniaKOGS
    {
        public KartaBadaniaKOGSABP(BadanieViewModel badanie, string kartaCode, KOGSStudyType studyType)
            : base(badanie, kartaCode, studyType)
        {
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            (Badanie.FindKarta("KS-AB", KartaIndex) as KartaBadaniaKOGSAB)?.CreateDBData();
            var kdokument = new KDokumentWithAutoDataContext(this);
            kdokument.AddSekcje(new PageHeader(this).GetKSekcja());
            foreach (var level in Levels)
                kdokument.AddSekcje(new KSekcja(new KOGS_LevelView { DataContext = level, IsEnabled = false }, true));
            kdokument.FooterCreator = FooterCreator;
            kdokument.CreatePages(false);
            Dokument = kdokument;
            return Dokument;
        }

        public override bool CreateDBData() => false;
    }
}
