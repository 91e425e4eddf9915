/*
 * An entry cell for one KORP ability attempt. The text box binds two-way to the "P<age>" column of
 * the DataRowView in DataContext, with the age taken from the attempt's parent. The binding is
 * rebuilt whenever the context or SferaValue changes. Keys and buttons set the score to "+", "-"
 * or empty, then move focus and raise ChangedFieldView. The attempt's BBCode description is shown
 * in info. A mouse click toggles VisibleShowMore, and the change is reported through
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;

namespace BridaZa.DataGov.KORP.Elementy
{
    /// <summary>
    /// Interaction logic for CardFieldSferaKORPD.xaml
    /// </summary>
    public partial class CardFieldSferaKORPD : UserControl, INotifyPropertyChanged
    {
        public event CSharpClasses.Common.SimpleEventHandler ChangedFieldView;
        private Visibility _visibleShowMore = Visibility.Collapsed;
        private KorpAbilityAttempt sferaValue;

        public CardFieldSferaKORPD()
        {
            DataContextChanged += zmianaKontekstu;
            InitializeComponent();
            textBox.KeyDown += ExtTextBox_KeyDown;
            textBox.KeyUp += ExtTextBox_KeyUp;
            // The font, alignment and padding are set in code after the XAML loads, so they
            // override values set in the markup.
            textBox.FontSize = 12;
            textBox.TextAlignment = TextAlignment.Center;
            textBox.Padding = new Thickness(0, 5, 0, 0);
        }

        private void zmianaKontekstu(object sender, DependencyPropertyChangedEventArgs e)
        {
            RefreshValue();
        }

        /// <summary>
        /// Back and Delete clear the score on key release; Back sends focus to the previous
        /// field, Delete to the next. Space is handled on key press.
        /// </summary>
        private void ExtTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBox.IsReadOnly)
                return;
            if (e.Key == Key.Back | e.Key == Key.Delete)
            {
                textBox.Text = "";
                e.Handled = true;
                textBox.PopupIsOpen = false;
                activationNextControl(e.Key == Key.Back);
            }
        }

        private void ExtTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (textBox.IsReadOnly)
                return;
            // Tab is left unhandled so normal focus movement keeps working.
            if (e.Key == Key.Tab)
                return;

            bool handled = true;

            switch (e.Key)
            {
                // Both the main keyboard key and the numpad key give the same score.
                case Key.OemPlus:
                case Key.Add:
                    textBox.Text = "+";
                    break;
                case Key.OemMinus:
                case Key.Subtract:
                    textBox.Text = "-";
                    break;
                case Key.Space:
                // In WPF, Key.Return has the same value as Key.Enter, so either Enter key clears
                // the score.
                case Key.Return: //key numpad enter
                    textBox.Text = "";
                    break;
                default:
                    handled = false;
                    break;
            }
            // Every key that gets this far is marked handled, recognised or not. Only recognised
            // keys close the popup and move focus. Back and Delete fall to default here and are
            // acted on in KeyUp.
            e.Handled = true;
            if (handled == false)
                return;
            textBox.PopupIsOpen = false;
            activationNextControl();
        }

        private void activationNextControl(bool back = false)
        {
            if (back)
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            else
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // The event is raised after focus has moved, with this cell as its argument.
            if (ChangedFieldView != null)
                ChangedFieldView(this);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            textBox.PopupIsOpen = false;
            // The button's content becomes the score and reaches the row through the text binding.
            textBox.Text = (sender as Button).Content.ToString();
            activationNextControl();
        }

        public Visibility VisibleShowMore
        {
            get { return _visibleShowMore; }
            set
            {
                if (_visibleShowMore == value)
                    return;
                _visibleShowMore = value;
                OnPropertyChanged("VisibleShowMore");
            }
        }


        private void ExtendFieldValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (VisibleShowMore == Visibility.Visible)
            {
                VisibleShowMore = Visibility.Collapsed;
                return;
            }
            VisibleShowMore = Visibility.Visible;
        }

        public KorpAbilityAttempt SferaValue
        {
            get { return sferaValue; }
            set
            {
                // Assigning the same attempt again, or an equal one, skips the description and
                // binding refresh.
                if (Equals(sferaValue, value)) return;
                sferaValue = value;
                // The description and binding are refreshed before listeners are told that
                // SferaValue changed.
                OnSferaValueChanged();
                OnPropertyChanged("SferaValue");
            }
        }

        private void OnSferaValueChanged()
        {
            if (SferaValue != null)
            {
                CSharpClasses.Controls.BBCode.ConvertBBCodeToInline(this.info.Inlines, SferaValue.Description);
            }
            else
            {
                this.info.Inlines.Clear();
            }

            RefreshValue();
        }

        private void RefreshValue()
        {
            System.Data.DataRowView aDataRowView = DataContext as System.Data.DataRowView;
            // Any old binding is dropped first. Without a context, an attempt or a parent, the box
            // stays unbound rather than bound to a stale row or age column.
            BindingOperations.ClearBinding(this.textBox, TextBox.TextProperty);
            if (DataContext == null || SferaValue == null || SferaValue.Parent == null)
                return;
            // For example, if ConvertStringToInt returns 7 for the parent's Age, the binding path
            // is "P7".
            int wiek = PoziomWiekowyKORP.ConvertStringToInt(SferaValue.Parent.Age);
            Binding bind = new Binding("P" + wiek)
            {
                Mode = BindingMode.TwoWay,
                Source = aDataRowView
            };

            BindingOperations.SetBinding(this.textBox, TextBox.TextProperty, bind);
        }

        #region PropertyChanged

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
