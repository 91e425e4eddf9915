/*
 * Lists a programme's progress: PrepareDocument walks the programme's TherapyCardBase cards in
 * their order and makes one progress cell per card, then one button per cell. BeforeShowEvent
 * builds the document only while Dokument is null, so the list keeps the cards present at the last
 * build until Dokument is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;
using Prism.Commands;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.TherapyProgram
{
    /// <summary>
    /// The progress card of a programme: one row per therapy card with the attempt it works on;
    /// choosing a row shows that card. Its document is built anew when Dokument is cleared.
    /// </summary>
    public class KartaTerapiiPostepTerapii : KartaBadania
    {
        public KartaTerapiiPostepTerapii(TherapyProgramMain therapyProgramMain)
            : base(therapyProgramMain, therapyProgramMain.TypBadaniaString + "-PP", "Postęp terapii", 0)
        {
        }

        public List<ITherapyProgressCell> DataProgress { get; private set; } = new List<ITherapyProgressCell>();

        public override IBadanieContentModelView BeforeShowEvent()
        {
            RaiseBeforeShow();
            if (Dokument == null)
                PrepareDocument();
            return Dokument;
        }

        public override void PrepareDocument()
        {
            // A fresh list on each build, so cells from an earlier build are not left beside the
            // new ones.
            DataProgress = new List<ITherapyProgressCell>();
            // One command serves every cell. It gets the clicked cell as its parameter and shows
            // that cell's card.
            var show = new DelegateCommand<TherapyProgressTherapyProbeVM>(x => Badanie.ShowKartaBadania(x.Card));
            // Rows count up from 0 in card order, so the third card's cell gets Row 2. Every cell
            // sits in Column 1.
            int row = 0;
            foreach (TherapyCardBase card in Badanie.KartyBadania.OfType<TherapyCardBase>())
            {
                var spec = card.CardSpecyfication;
                // With sphere SF, age code RZ_3_4 and attempts A3 and A5, the text starts "SF
                // RZ_3_4 A3, A5:". The part after the colon is blank while Proba is null.
                DataProgress.Add(new TherapyProgressTherapyProbeVM
                {
                    Card = card,
                    Proba = spec.Proba,
                    Row = row++,
                    Column = 1,
                    GroupName = spec.SphereType,
                    Text = $"{spec.SphereType} {spec.CodeAge} {string.Join(", ", spec.Attempts)}: {spec.Proba?.Attempt} {spec.Proba?.Description}",
                    ShowTherapyCommand = show,
                });
            }

            var dokument = new KDokument(this);
            dokument.AddSekcje(new KSekcja(new TextBlock { Text = "POSTĘP TERAPII", FontSize = 16, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 8) }));
            foreach (TherapyProgressTherapyProbeVM cell in DataProgress.OfType<TherapyProgressTherapyProbeVM>())
            {
                var button = new Button { Content = new TextBlock { Text = cell.Text, TextWrapping = TextWrapping.Wrap }, Command = cell.ShowTherapyCommand, CommandParameter = cell, HorizontalContentAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 1, 0, 1) };
                dokument.AddSekcje(new KSekcja(button));
            }
            // Dokument is set only after all its sections are added.
            dokument.FooterCreator = FooterCreator;
            Dokument = dokument;
        }
    }
}
