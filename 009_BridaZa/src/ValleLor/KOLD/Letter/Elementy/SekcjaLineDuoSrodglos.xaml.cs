/*
 * A WPF control that edits one karta_kold_wymowa row and splits its Srodglos column on '|' into
 * two halves, Srodglos1 and Srodglos2, which can be edited on their own. When its DataContext is a
 * DataRowView over such a row, it subscribes to the view's PropertyChanged and fills the halves.
 * Whenever Srodglos is reported as changed, it fills them again. Editing either half writes both
 * halves back to the row joined by '|'. The Loaded and Unloaded handlers attach and detach the
 * same listener. A button click inside a popup copies the button's caption into the owning
 * ExtendedTextBoxWithPopup.
 */
using DalbeBex.Controls;
using DalbeBex.Controls.Navigation;
using DalbeBex.Controls.Visual.TreeHelper;
using BridaZa.Documents;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BridaZa.ValleLor.KOLD.Letter.Elementy
{
    /// <summary>
    /// Interaction logic for SekcjaLineDuoSrodglos.xaml
    /// </summary>
    public partial class SekcjaLineDuoSrodglos : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Declaration
        public static readonly DependencyProperty NrProperty = DependencyProperty.Register("Nr",
       typeof(int), typeof(SekcjaLineDuoSrodglos), new PropertyMetadata(1));
        public static readonly DependencyProperty WordProperty = DependencyProperty.Register("Word",
       typeof(string), typeof(SekcjaLineDuoSrodglos), new PropertyMetadata(""));
        public static readonly DependencyProperty NaglosProperty = DependencyProperty.Register("Naglos",
       typeof(string), typeof(SekcjaLineDuoSrodglos), new PropertyMetadata(""));
        public static readonly DependencyProperty SrodglosProperty = DependencyProperty.Register("Srodglos",
       typeof(string), typeof(SekcjaLineDuoSrodglos), new PropertyMetadata(""));
        public static readonly DependencyProperty WyglosProperty = DependencyProperty.Register("Wyglos",
       typeof(string), typeof(SekcjaLineDuoSrodglos), new PropertyMetadata(""));
        #endregion

        #region Properties
        /// <summary>
        /// Each wrapper compares with the current value first, so PropertyChanged is raised only
        /// for a real change made through code. Bindings that write the dependency property
        /// directly raise no PropertyChanged.
        /// </summary>
        public int Nr
        {
            get { return (int)GetValue(NrProperty); }
            set
            {
                if (Nr == value) return;

                SetValue(NrProperty, value);
                OnPropertyChanged(nameof(Nr));
            }
        }
        public string Word
        {
            get { return (string)GetValue(WordProperty); }
            set
            {
                if (string.Equals(Word, value)) return;

                SetValue(WordProperty, value);
                OnPropertyChanged(nameof(Word));
            }
        }
        public string Naglos
        {
            get { return (string)GetValue(NaglosProperty); }
            set
            {
                if (string.Equals(Naglos, value)) return;

                SetValue(NaglosProperty, value);
                OnPropertyChanged(nameof(Naglos));
            }
        }
        public string Srodglos
        {
            get { return (string)GetValue(SrodglosProperty); }
            set
            {
                if (string.Equals(Srodglos, value)) return;

                SetValue(SrodglosProperty, value);
                OnPropertyChanged(nameof(Srodglos));
            }
        }
        public string Wyglos
        {
            get { return (string)GetValue(WyglosProperty); }
            set
            {
                if (string.Equals(Wyglos, value)) return;

                SetValue(WyglosProperty, value);
                OnPropertyChanged(nameof(Wyglos));
            }
        }
        #endregion

        /// <summary>
        /// Finds the Popup above the clicked button in the visual tree and does nothing when the
        /// button is not inside one. The popup's logical parent is cast to
        /// ExtendedTextBoxWithPopup. That control receives the button's content as text, gets its
        /// popup closed, and focus moves to the next control on the right.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Popup popup = KVisualTreeHelper.FindAncestor<Popup>((DependencyObject)sender);

            if (popup == null) return;

            ExtendedTextBoxWithPopup ex = LogicalTreeHelper.GetParent(popup) as ExtendedTextBoxWithPopup;
            ex.Text = ((Button)sender).Content.ToString();
            ex.PopupIsOpen = false;
            NavigationControl.ActivateControl(ex, FocusNavigationDirection.Right);
        }

        public SekcjaLineDuoSrodglos()
        {
            InitializeComponent();

            DataContextChanged += SekcjaLineDuoSrodglos_DataContextChanged;
        }

        /// <summary>
        /// Subscribes to the new DataContext before unsubscribing from the old one. Either step is
        /// skipped when its value is not a DataRowView.
        /// </summary>
        private void SekcjaLineDuoSrodglos_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AddListenerToDataContext(e.NewValue);
            RemoveListenerToDataContext(e.OldValue);
        }

        /// <summary>
        /// Attaches the change listener and fills the halves at once, so the fields reflect the row
        /// even before any column change is reported.
        /// </summary>
        private void AddListenerToDataContext(object obj)
        {
            if (obj is DataRowView row)
            {
                row.PropertyChanged += Row_PropertyChanged;
                if (row.Row is badanieDataSet.karta_kold_wymowaRow r)
                {
                    Fill(r);
                }
            }
        }

        private void RemoveListenerToDataContext(object obj)
        {
            if (obj is DataRowView row)
            {
                row.PropertyChanged -= Row_PropertyChanged;
            }
        }

        private void sekcjaLineDuo_Loaded(object sender, RoutedEventArgs e)
        {
            AddListenerToDataContext(DataContext);
        }

        private void sekcjaLineDuo_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveListenerToDataContext(DataContext);
        }

        /// <summary>
        /// Only a change of the Srodglos column triggers a refill; changes to the row's other
        /// columns are ignored.
        /// </summary>
        private void Row_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is DataRowView dataRowView)
            {
                if (dataRowView.Row is badanieDataSet.karta_kold_wymowaRow r)
                {
                    if (e.PropertyName == "Srodglos")
                    {
                        Fill(r);

                    }

                }
            }

        }

        /// <summary>
        /// A DBNull Srodglos leaves both halves unchanged. Otherwise the value is split on '|':
        /// "a|b" sets Srodglos1 "a" and Srodglos2 "b". "a" sets only Srodglos1 and leaves Srodglos2
        /// as it was. In "a|b|c", the part "c" is ignored.
        /// </summary>
        private void Fill(badanieDataSet.karta_kold_wymowaRow row)
        {
            if (row.IsSrodglosNull()) return;
            var value = row.Srodglos;
            if (value == null)
            {
                row.Srodglos = null;
                return;
            }
            var splitted = value.Split('|');
            for (int i = 0; i < splitted.Count(); i++)
            {
                switch (i)
                {
                    case 0:
                        // The backing fields are set directly, so filling the halves does not
                        // write a joined value back to the row.
                        _srodglos1 = splitted[i];
                        OnPropertyChanged(nameof(Srodglos1));
                        break;
                    case 1:
                        _srodglos2 = splitted[i];
                        OnPropertyChanged(nameof(Srodglos2));
                        break;
                }
            }
        }


        /// <summary>
        /// Backing field for the first half of Srodglos. Fill writes it directly; the Srodglos1
        /// setter writes it and joins it back into the row.
        /// </summary>
        private string _srodglos1;
        /// <summary>
        /// Setting the first half writes the joined value to the row before raising
        /// PropertyChanged, so the row is already updated when listeners react.
        /// </summary>
        public string Srodglos1
        {
            get { return _srodglos1; }
            set
            {
                if (string.Equals(_srodglos1, value)) return;
                _srodglos1 = value;
                OnSrodglos1Changed();
                OnPropertyChanged(nameof(Srodglos1));
            }
        }

        /// <summary>
        /// Joins both halves into the row's Srodglos column. In C#, a null half concatenates as
        /// empty: with Srodglos1 "a" and Srodglos2 null, the column becomes "a|". Nothing is
        /// written unless DataContext is a DataRowView over a karta_kold_wymowa row.
        /// </summary>
        private void OnSrodglos1Changed()
        {
            if (DataContext is DataRowView row)
            {
                if (row.Row is badanieDataSet.karta_kold_wymowaRow r)
                {
                    r.Srodglos = Srodglos1 + "|" + Srodglos2;
                }
            }
        }

        private string _srodglos2;
        /// <summary>
        /// Mirrors Srodglos1 for the part after the separator and writes the same joined string.
        /// </summary>
        public string Srodglos2
        {
            get { return _srodglos2; }
            set
            {
                if (string.Equals(_srodglos2, value)) return;
                _srodglos2 = value;
                OnSrodglos2Changed();
                OnPropertyChanged(nameof(Srodglos2));
            }
        }

        private void OnSrodglos2Changed()
        {
            if (DataContext is DataRowView row)
            {
                if (row.Row is badanieDataSet.karta_kold_wymowaRow r)
                {
                    r.Srodglos = Srodglos1 + "|" + Srodglos2;
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
