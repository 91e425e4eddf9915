/*
 * A WPF summary section that holds an extension-data object and a default row as dependency
 * properties, next to its own DataContext. GetKSekcje hands each child of the panel to a new
 * KSekcja. First it sets every child's DataContext to one shared SekcjaPodsumowanieData that
 * bundles the current DefaultValue, DataContext and ExtensionData.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Controls;
using BridaZa.Documents;
using BridaZa.Documents.General.Interface;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ValleLor.KOLD.Sekcje
{
    public partial class SekcjaPodsumowanie : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Declaration

        public static readonly DependencyProperty ExtensionDataProperty =
DependencyProperty.Register("ExtensionData", typeof(IExtensionCardData), typeof(SekcjaPodsumowanie),
new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultValueProperty =
DependencyProperty.Register("DefaultValue", typeof(DataRowView), typeof(SekcjaPodsumowanie),
    new PropertyMetadata(null));

        #endregion

        #region Properties

        public IExtensionCardData ExtensionData
        {
            get { return (IExtensionCardData)GetValue(ExtensionDataProperty); }
            set
            {
                // The static Equals treats two nulls as equal, so setting null over null raises no
                // notification.
                if (Equals(ExtensionData, value)) return;
                SetValue(ExtensionDataProperty, value);
                OnPropertyChanged(nameof(ExtensionData));
            }
        }

        public DataRowView DefaultValue
        {
            get { return (DataRowView)GetValue(DefaultValueProperty); }
            set
            {
                if (Equals(DefaultValue, value)) return;
                SetValue(DefaultValueProperty, value);
                OnPropertyChanged(nameof(DefaultValue));
            }
        }


        #endregion
        public SekcjaPodsumowanie()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call builds a new bundle from the values current at that moment. Later changes to
        /// DefaultValue, ExtensionData or DataContext do not reach the children until GetKSekcje is
        /// called again. Child bindings must use paths rooted at SekcjaPodsumowanieData, because
        /// each child's own DataContext is overwritten.
        /// </summary>
        public List<KSekcja> GetKSekcje()
        {
            SekcjaPodsumowanieData data = new SekcjaPodsumowanieData
            {
                DataRowViewDefaultValue = DefaultValue,
                DataRowViewValue = DataContext,
                DataRowExtension = ExtensionData,
            };

            var ksekcje = new List<KSekcja>();
            // The foreach casts each child to FrameworkElement, so a child of another type throws
            // InvalidCastException.
            foreach (FrameworkElement control in panel.Children)
            {
                control.DataContext = data;
                ksekcje.Add(new KSekcja(control, true));
            }
            return ksekcje;

        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
