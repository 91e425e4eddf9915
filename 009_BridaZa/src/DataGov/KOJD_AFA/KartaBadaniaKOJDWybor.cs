using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.KOJD_AFA
{
    /// <summary>
    /// The card that stands in the KOJD-AFA study until the examiner picks the record to fill: the
    /// simpler one (KOJD-AFA-I) or the extended one (KOJD-AFA-II). Its buttons run the study's
    /// ActivateCardICommand and ActivateCardIICommand, which put the chosen card in its place. It
    /// keeps no data.
    /// </summary>
    public class KartaBadaniaKOJDWybor : KartaBadania
    {
        public KartaBadaniaKOJDWybor(BadanieViewModel badanie) : base(badanie, "KOJDW", "KOJD-AFA", 0)
        {
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null)
                PrepareDocument();
            return Dokument;
        }

        public override void PrepareDocument()
        {
            var kdokument = new KDokumentWithAutoDataContext(this);
            var panel = new StackPanel { Margin = new Thickness(0, 20, 0, 0) };
            panel.Children.Add(new TextBlock { Text = "Wybierz kartę zapisu badania:", Margin = new Thickness(0, 0, 0, 10) });
            panel.Children.Add(CreateButton("KOJD-AFA-I (karta prostsza)", "Badanie.ActivateCardICommand"));
            panel.Children.Add(CreateButton("KOJD-AFA-II (karta rozszerzona)", "Badanie.ActivateCardIICommand"));
            kdokument.AddSekcje(new KSekcja(panel, true));
            kdokument.CreatePages(false);
            Dokument = kdokument;
        }

        private static Button CreateButton(string text, string commandPath)
        {
            var button = new Button { Content = text, Margin = new Thickness(0, 0, 0, 6), HorizontalAlignment = HorizontalAlignment.Left };
            button.SetBinding(Button.CommandProperty, new Binding(commandPath));
            return button;
        }

        /// <summary>
        /// The chooser is no stored card: it makes no rows.
        /// </summary>
        public override bool CreateDBData()
        {
            return false;
        }
    }
}
