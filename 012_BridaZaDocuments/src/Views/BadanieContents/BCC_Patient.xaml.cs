using System.Windows;
using System.Windows.Controls;
using BridaZa.Documents.General;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;

namespace BridaZa.Documents.Views.BadanieContents
{
    /// <summary>
    /// The required data of a study (card "Pacjent"): the examined person's name, PESEL, birth
    /// date, the study date and the ages they give; the corrected age (missing days of a premature
    /// child) where the study shows it, and which cards need the study date.
    /// </summary>
    public partial class BCC_Patient : UserControl, IBadanieContent
    {
        private BadanieViewModel _badanie;

        public BCC_Patient(KartaBadania karta, BadanieViewModel badanie, bool showWiekSkorygowany, string cardNamesNeedDateStudy)
        {
            _badanie = badanie;
            InitializeComponent();
            DataContext = badanie.BadanieRowView;
            wiekMetrykalny.DataContext = badanie.WiekMetryka;
            wiekSkorygowany.DataContext = badanie.WiekMetryka;
            wiekSkorygowany.Visibility = labelWiekSkorygowany.Visibility = showWiekSkorygowany ? Visibility.Visible : Visibility.Collapsed;
            needDateStudy.Text = string.IsNullOrEmpty(cardNamesNeedDateStudy) ? "" : "Data badania jest potrzebna do karty: " + cardNamesNeedDateStudy;
            badanie.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(BadanieViewModel.BadanieRowView))
                    DataContext = badanie.BadanieRowView;
            };
        }

        /// <summary>
        /// The patient's data part of the card (the metric), which a study made from another one
        /// binds to itself.
        /// </summary>
        public BCC_Patient Metryka => this;

        /// <summary>
        /// The study whose row and age the card shows.
        /// </summary>
        public BadanieViewModel Badanie
        {
            get => _badanie;
            set
            {
                _badanie = value;
                DataContext = value?.BadanieRowView;
                wiekMetrykalny.DataContext = wiekSkorygowany.DataContext = value?.WiekMetryka;
            }
        }

        public StyleResources StyleDefinition => null;

        public FrameworkElement GetViewControl() => this;

        /// <summary>
        /// Ends the edit of the study row when the card is closed.
        /// </summary>
        public void CloseEdit()
        {
            _badanie.BadanieRowView?.EndEdit();
        }
    }
}
