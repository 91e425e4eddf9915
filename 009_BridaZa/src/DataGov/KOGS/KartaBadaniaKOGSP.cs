using BridaZa.DataGov.KOGS.Interface;
using BridaZa.DataGov.KOGS.Views;
using BridaZa.Documents.General;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.KOGS
{
    /// <summary>
    /// The KOGS profile (KS-P): the results of the autumn and the spring part side by side, as the
    /// study's analysis left them. It keeps no data of its own.
    /// </summary>
    public class KartaBadaniaKOGSP : KartaBadania
    {
        public KartaBadaniaKOGSP(BadanieViewModel badanie, string kartaCode, string title)
            : base(badanie, kartaCode, title, 0)
        {
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            var study = (IBadanieKOGS)Badanie;
            study.AnalysisCards();
            var kdokument = new KDokumentWithAutoDataContext(this);
            kdokument.AddSekcje(new PageHeader(this).GetKSekcja());
            foreach (var part in new[] { study.KartaBadaniaKOGSPpartAutum, study.KartaBadaniaKOGSPpartSpring })
                kdokument.AddSekcje(new KSekcja(new KOGS_PartView(study.GetLateralizationName("txtKOGSLateralization", part.ModelLat)) { DataContext = part }, true));
            kdokument.FooterCreator = FooterCreator;
            kdokument.CreatePages(false);
            Dokument = kdokument;
            return Dokument;
        }

        public override bool CreateDBData() => false;
    }
}
