using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.General
{
    /// <summary>
    /// The results of a PRE card (PRE-P): for each sphere of the PRE card, the age levels whose PRE
    /// attempt was passed ("+"), the oldest first.
    /// </summary>
    public class KartaBadaniaKartaPreP : KartaBadaniaCanRemove
    {
        public KartaBadaniaKartaPreP(KartaBadaniaKartaPreXX kartaPre)
            : base(kartaPre.BadanieAC, GetCardCode(kartaPre.BadanieAC), "Wyniki PRE", 0)
        {
            KartaPre = kartaPre;
        }

        /// <summary>
        /// The code of a study's PRE results card, by which the study finds it.
        /// </summary>
        public static string GetCardCode(BadanieViewModel badanie) => badanie.TypBadaniaString.ToUpper() + "‑PRE‑P";

        public KartaBadaniaKartaPreXX KartaPre { get; }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            PrepareDocument();
            return BadanieContent = Dokument;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();
            var dokument = new KDokumentWithAutoDataContext(this);
            dokument.AddSekcje(new PageHeader(this) { PageCode = TitleShortCode, PageTitle = Title.ToUpper() }.GetKSekcja());
            var ages = BadanieAC.DocumentSchemaManager.AgeCollection.Ages;
            foreach (var preSphere in KartaPre.KartaBadaniaPreSpheres)
            {
                var row = preSphere.KartaViewPREAG;
                var passed = Enumerable.Range(0, ages.Count).Reverse()
                    .Where(i => row != null && row.Row.Table.Columns.Contains("P" + (i + 1)) && row["P" + (i + 1)]?.ToString() == "+")
                    .Select(i => ages[i].AgeName);
                dokument.AddSekcje(new KSekcja(new TextBlock { Text = $"{preSphere.Sphere.FullTitle}: {string.Join(", ", passed)}", TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4, 2, 4, 2) }, false));
            }
            dokument.FooterCreator = FooterCreator;
            Dokument = dokument;
            Dokument.CreatePages();
        }
    }
}
