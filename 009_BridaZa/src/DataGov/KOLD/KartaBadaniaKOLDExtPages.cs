using System.Collections.Generic;
using System.Windows;
using BridaZa.DataGov.KOLD.Letter.AS;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;
using BridaZa.ValleLor.KOLD.Letter.IPA;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.KOLD
{
    /// <summary>
    /// The supplementary cards of the KOLD study (printed, kept nowhere): the articulation sheets of
    /// sphere E for the child's age level — 2, 3–4 or 5–9 years — in AS and in IPA notation, printed
    /// with zero margins like the KORP extension pages.
    /// </summary>
    internal class KartaBadaniaKOLDExtPages : KartaBadania
    {
        public KartaBadaniaKOLDExtPages(BadanieKOLD badanie)
            : base(badanie, "Materialy", "Karty uzupełniające")
        {
        }

        public override Thickness Margin => new Thickness(0);

        private BadanieKOLD BadanieKOLD => (BadanieKOLD)Badanie;

        /// <summary>
        /// The sheets of the study's age level (the oldest level's when it has none).
        /// </summary>
        public List<KSekcja> GetListOfSekcje()
        {
            FrameworkElement[] sheets;
            switch (BadanieKOLD.CurrentPrzedzialWiekowy?.AgeCodeName)
            {
                case "RZ_2":
                    sheets = new FrameworkElement[] { new AS_SphereE_Rz2(), new IPA_SphereE_Rz2() };
                    break;
                case "RZ_3_4":
                    sheets = new FrameworkElement[] { new AS_SphereE_Rz3_4(), new IPA_SphereE_Rz3_4() };
                    break;
                default:
                    sheets = new FrameworkElement[] { new AS_SphereE_Rz5_9(), new IPA_SphereE_Rz5_9() };
                    break;
            }
            var ret = new List<KSekcja>();
            foreach (var sheet in sheets)
                ret.Add(new KSekcja(sheet, true));
            return ret;
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null)
                PrepareDocument();
            BadanieContent = Dokument;
            return Dokument;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();
            if (Dokument == null)
            {
                var dokument = new KDokumentWithAutoDataContext(this, new KPageProperties(new Thickness(0), System.Windows.Controls.Orientation.Vertical));
                dokument.CutContentByPrinterAreaMargin = true;
                Dokument = dokument;
                Dokument.AddSekcje(GetListOfSekcje());
            }
            Dokument.CreatePages();
        }

        /// <summary>
        /// The card keeps nothing in the database.
        /// </summary>
        public override bool CreateDBData() => false;
        public override void LoadCardFromBase() { }
        public override void SaveCardToBase() { }
        public override void Remove() { }
    }
}
