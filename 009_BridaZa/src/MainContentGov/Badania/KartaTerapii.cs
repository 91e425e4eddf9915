using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DalbeBex.Content.Documents;
using DalbeBex.Resources.Lang.TextDict;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.MainContentGov.Badania
{
    /// <summary>
    /// A card of a therapy programme: the programme's goals for the ages chosen, with the exercise
    /// forms to tick for use. Its document is rebuilt from the programme's tree.
    /// </summary>
    public class KartaTerapii : KartaBadania
    {
        private readonly string _shortCode;

        public KartaTerapii(BadanieViewModel badanie, string kartaCode, string shortCode, string title, int? ordinalNumber = null)
            : base(badanie, kartaCode, title, ordinalNumber ?? 0)
        {
            _shortCode = shortCode;
        }

        protected override string GetTitleShordCardCode() => _shortCode;

        /// <summary>
        /// The schema (and therapy tree) of the programme the card belongs to.
        /// </summary>
        public DocumentSchemaManager DocumentSchemaManager => (Badanie as DocumentWithSchemaViewModel)?.DocumentSchemaManager;

        /// <summary>
        /// The detailed goals the card shows: those of the programme's chosen ages.
        /// </summary>
        protected virtual IEnumerable<TherapyProgramCelSzczegolowy> GetCeleSzczegolowe(TherapyProgramCelOgolny celOgolny)
        {
            return celOgolny.CeleSzczegolowe.Where(x => !x.IsDisabled);
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            RaiseBeforeShow();
            RebuildDocument();
            return Dokument;
        }

        public override void PrepareDocument()
        {
            RebuildDocument();
        }

        /// <summary>
        /// Builds the card's document: its title, then each general goal with its detailed goals,
        /// their attempts and skills, and the exercise forms with a box that ticks them for use.
        /// </summary>
        public virtual void RebuildDocument()
        {
            var dokument = new KDokument(this);
            dokument.AddSekcje(new KSekcja(new TextBlock { Text = Title, FontSize = 16, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 8) }));

            var therapy = DocumentSchemaManager?.Therapy;
            if (therapy != null)
            {
                foreach (TherapyProgramCelOgolny celOgolny in therapy.CeleOgolne)
                {
                    var celeSzczegolowe = GetCeleSzczegolowe(celOgolny).ToList();
                    if (celeSzczegolowe.Count == 0)
                        continue;

                    dokument.AddSekcje(new KSekcja(new TextBlock { Text = celOgolny.Title + " " + celOgolny.SubTitle, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 6, 0, 2) }));
                    foreach (TherapyProgramCelSzczegolowy celSzczegolowy in celeSzczegolowe)
                    {
                        foreach (TherapyProgramProba proba in celSzczegolowy.Proba)
                        {
                            var panel = new StackPanel { Margin = new Thickness(12, 2, 0, 2) };
                            panel.Children.Add(new TextBlock { Text = $"{celSzczegolowy.IdAge} {proba.Attempt} {proba.Description}", TextWrapping = TextWrapping.Wrap });
                            foreach (TherapyProgramUmiejetnosc umiejetnosc in proba.Umiejetnosci)
                            {
                                panel.Children.Add(new TextBlock { Text = umiejetnosc.Description, FontStyle = FontStyles.Italic, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12, 2, 0, 0) });
                                foreach (TherapyProgramFormaCwiczenia forma in umiejetnosc.FormyCwiczen)
                                {
                                    var used = new CheckBox { Content = new TextBlock { Text = forma.Cwiczenie, TextWrapping = TextWrapping.Wrap }, DataContext = forma, Margin = new Thickness(24, 1, 0, 0), IsEnabled = CanEditResult };
                                    used.SetBinding(ToggleButton_IsChecked, new Binding(nameof(TherapyProgramFormaCwiczenia.IsUsed)) { Mode = BindingMode.TwoWay });
                                    panel.Children.Add(used);
                                }
                            }
                            dokument.AddSekcje(new KSekcja(panel));
                        }
                    }
                }
            }

            dokument.FooterCreator = FooterCreator;
            Dokument = dokument;
        }

        private static readonly DependencyProperty ToggleButton_IsChecked = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;

        /// <summary>
        /// The texts of the card's errors, as the programme's help lists them.
        /// </summary>
        public List<string> GetErrors()
        {
            CreateHelp();
            return PomocDoKarty.GetValidationError().Select(x => LanguageDict.GetText(x.TextKey, x.Args)).ToList();
        }
    }
}
