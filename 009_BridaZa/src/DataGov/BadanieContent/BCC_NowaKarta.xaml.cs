using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.BadanieContent
{
    /// <summary>
    /// A card's content that offers one step: a title and the button that takes it (open or make
    /// the next document or card). The card hooks the button's Click.
    /// </summary>
    public partial class BCC_NowaKarta : UserControl, IBadanieContent
    {
        public BCC_NowaKarta(BadanieViewModel badanie)
        {
            InitializeComponent();
            Badanie = badanie;
        }

        public BadanieViewModel Badanie { get; }

        public string TitleText { get => tbTitle.Text; set => tbTitle.Text = value; }

        public string ButtonText { get => tbButton.Text; set => tbButton.Text = value; }

        /// <summary>
        /// The card whose results are locked once the new card is made; none when empty.
        /// </summary>
        public string LastAnalysisCardName
        {
            get => _lastAnalysisCardName;
            set
            {
                _lastAnalysisCardName = value;
                tbLastCard.Text = string.IsNullOrEmpty(value) ? "" : $"Po utworzeniu karty nie można zmieniać wyników karty {value}.";
            }
        }
        private string _lastAnalysisCardName;

        public StyleResources StyleDefinition => null;

        public FrameworkElement GetViewControl() => this;
    }
}
