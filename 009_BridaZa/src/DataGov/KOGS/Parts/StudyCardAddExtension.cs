using System.Windows;
using System.Windows.Controls;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.Documents;
using Prism.Commands;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// Stands after a part's test card in the individual path until the examiner adds the part's
    /// extension: its button puts the extension's test card (KS-AB of AutumnExp or SpringExp) in
    /// its place and shows it.
    /// </summary>
    public class StudyCardAddExtension : KartaBadania
    {
        private readonly KOGSStudyType _extensionType;

        public StudyCardAddExtension(BadanieViewModel badanie, KOGSStudyType studyType)
            : base(badanie, "KS-AB-EXT", studyType == KOGSStudyType.Autumn ? "Dodaj rozszerzenie (jesień)" : "Dodaj rozszerzenie (wiosna)", (int)studyType)
        {
            _extensionType = studyType == KOGSStudyType.Autumn ? KOGSStudyType.AutumnExp : KOGSStudyType.SpringExp;
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null)
            {
                var kdokument = new KDokumentWithAutoDataContext(this);
                var button = new Button { Content = "Dodaj kartę rozszerzenia", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 20, 0, 0) };
                button.Command = new DelegateCommand(AddExtension, () => Enabled);
                kdokument.AddSekcje(new KSekcja(button, true));
                kdokument.CreatePages(false);
                Dokument = kdokument;
            }
            return Dokument;
        }

        private void AddExtension()
        {
            var karta = new KartaBadaniaKOGSAB(Badanie, "KS-AB", _extensionType) { Enabled = Enabled };
            int index = Badanie.KartyBadania.IndexOf(this);
            Badanie.KartyBadania[index] = karta;
            Badanie.UpdateViewControls();
            Badanie.ShowKartaBadania(karta);
        }

        public override bool CreateDBData() => false;
    }
}
