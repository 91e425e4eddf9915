/*
 * Shows an order table bound to the given license order, which becomes the DataContext so the XAML
 * bindings resolve against it. A dependency property holds a collection of patient range items
 * that the XAML or callers can bind or set. A nested item type pairs display text with a value
 * taken from the system tick count.
 */
using BridaZa.ElementySystemu.License.Order;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ElementySystemu.License.Pages
{
    /// <summary>
    /// Interaction logic for LicZamPage_TabelaZamowienia.xaml
    /// </summary>
    public partial class LicZamPage_TabelaZamowienia : UserControl
    {
        /// <summary>
        /// Registered with a null default, so PatientsRangeItems stays null until something assigns
        /// or binds a collection.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PatientsRangeItemsProperty = System.Windows.DependencyProperty.Register(
nameof(PatientsRangeItems), typeof(ObservableCollection<PatientsRangeItem>), typeof(LicZamPage_TabelaZamowienia), new PropertyMetadata(null)
);
        public ObservableCollection<PatientsRangeItem> PatientsRangeItems
        {
            get { return (ObservableCollection<PatientsRangeItem>)GetValue(PatientsRangeItemsProperty); }
            set { SetValue(PatientsRangeItemsProperty, value); }
        }
        public LicZamPage_TabelaZamowienia(LicenseOrder licenseOrder)
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so the XAML bindings pick up the order through
            // this context.
            DataContext = licenseOrder;
        }
        public class ComboboxItem
        {
            public ComboboxItem(string text)
            {
                Text = text;
                // The tick count is milliseconds since system start, held as an int that turns
                // negative after about 24.9 days; items made within the same tick get equal
                // values.
                Value = Environment.TickCount;
            }
            public string Text { get; set; }
            public int Value { get; set; }
        }
    }
}
