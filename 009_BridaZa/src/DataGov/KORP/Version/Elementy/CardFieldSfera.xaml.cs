/*
 * Holds one KORP sphere attempt result as a fixed mark, entered either by keys or by popup
 * buttons. KeyDown maps a small set of keys to "+", "-", "nd", "+/-" or an empty value and
 * swallows every other key, while KeyUp clears the field on Back or Delete. Each accepted entry
 * closes the popup, moves focus to the neighbouring field and then raises ChangedFieldView.
 * SferaValue carries the attempt whose Description is rendered from BBCode into the info panel,
 * and SferaExpand repeats it only while the expand grid is loaded.
 */
using DalbeBex.Common;
using PropertyChanged;
using System.Windows;
using System.Windows.Input;

namespace BridaZa.DataGov.KORP.Version.Elementy
{
    /// <summary>
    /// Kontroler wartości sfery z obsługą wprowadzania na klawiaturze i menu tekstowym (plusy, minusy, puste)
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class CardFieldSfera
    {
        /// <summary>
        /// Raised with this control as sender after each accepted entry, once focus has already
        /// moved.
        /// </summary>
        public event SimpleEventHandler ChangedFieldView;
        private Visibility _visibleShowMore = Visibility.Collapsed;
        public CardFieldSfera()
        {
            InitializeComponent();
            textBox.KeyDown += ExtTextBox_KeyDown;
            textBox.KeyUp += ExtTextBox_KeyUp;
            textBox.FontSize = 12;
            textBox.TextAlignment = TextAlignment.Center;
            textBox.Padding = new Thickness(0, 5, 0, 0);

        }

        private void ExtTextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // A read-only box keeps its text and focus, since both key handlers return before
            // touching either.
            if (textBox.IsReadOnly)
                return;

            // Back and Delete are swallowed in KeyDown, so clearing happens here. Back moves focus
            // to the previous field; Delete moves it to the next.
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                textBox.Text = "";
                e.Handled = true;
                textBox.PopupIsOpen = false;
                // Back passes true, so focus goes to the previous field; Delete moves forward.
                activationNextControl((e.Key == Key.Back));
            }
        }

        private void ExtTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (textBox.IsReadOnly)
                return;

            // Tab returns before e.Handled is set, leaving normal focus traversal to WPF.
            if (e.Key == Key.Tab)
                return;

            bool validkey = true;
            // For example, N or numpad * stores "nd", / or the ? key stores "+/-", and Enter or
            // Space store an empty value.
            switch (e.Key)
            {
                case Key.Add:
                case Key.OemPlus:
                    textBox.Text = "+";
                    break;
                case Key.Subtract:
                case Key.OemMinus:
                    textBox.Text = "-";
                    break;
                case Key.Enter:
                case Key.Space:
                    textBox.Text = "";
                    break;
                case Key.N:
                case Key.Multiply:
                    textBox.Text = "nd";
                    break;
                case Key.Divide:
                case Key.OemQuestion:
                    textBox.Text = "+/-";
                    break;
                default:
                    validkey = false;
                    break;
            }
            // Marked handled for every key, mapped or not, so no typed character ever reaches the
            // text; an unmapped key such as A leaves the value and focus unchanged.
            e.Handled = true;
            if (validkey)
            {
                textBox.PopupIsOpen = false;
                activationNextControl();
            }
        }

        private void activationNextControl(bool back = false)
        {
            if (back)
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            else
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            // Raised after the focus move, so a listener reading all fields sees this field's new
            // text.
            ChangedFieldView?.Invoke(this);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            textBox.PopupIsOpen = false;
            // The clicked button's content text becomes the stored value.
            textBox.Text = (sender as System.Windows.Controls.Button).Content.ToString();
            activationNextControl();
        }


        /// <summary>
        /// Określa czy panel z ata.Opis ma być wyświetlony
        /// </summary>
        /// <value> 
        /// <c>Visible</c> lub <c>Collapsed</c>
        /// </value>
        public Visibility VisibleShowMore
        {
            get => _visibleShowMore;
            set
            {
                if (_visibleShowMore == value)
                    return;
                _visibleShowMore = value;
            }
        }
        private void ExtendFieldValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each mouse down flips the panel between Visible and Collapsed.
            if (VisibleShowMore == Visibility.Visible)
                VisibleShowMore = Visibility.Collapsed;
            else
                VisibleShowMore = Visibility.Visible;
        }

        private Structure.KorpAbilityAttempt _sferaValue;
        /// <summary>
        /// Podaje dane z bazy badań prówby KORP'a Sfera
        /// </summary>
        public Structure.KorpAbilityAttempt SferaValue
        {
            get => _sferaValue;
            set
            {
                // Static Equals handles null on either side; assigning the same attempt again does
                // nothing.
                if (Equals(_sferaValue, value))
                    return;
                _sferaValue = value;
            }
        }
        private void OnSferaValueChanged()
        {
            if (SferaValue != null)
            {
                // The BBCode description is converted into inlines of info; a null SferaValue
                // clears them instead.
                DalbeBex.Controls.BBCode.ConvertBBCodeToInline(info.Inlines, SferaValue.Description);
            }
            else
            {
                info.Inlines.Clear();
            }
        }


        private Structure.KorpAbilityAttempt _sferaExpand;
        /// <summary>
        /// Określa czy panel z ata.Opis jest rozszezony
        /// </summary>
        public Structure.KorpAbilityAttempt SferaExpand
        {
            get => _sferaExpand;
            private set
            {
                if (Equals(_sferaExpand, value))
                    return;
                _sferaExpand = value;
            }
        }
        private void GridExpand_Loaded(object sender, RoutedEventArgs e)
        {
            // SferaExpand mirrors SferaValue only while the expand grid is loaded and is reset to
            // null when it unloads.
            SferaExpand = SferaValue;
        }

        private void GridExpand_Unloaded(object sender, RoutedEventArgs e)
        {
            SferaExpand = null;
        }
    }
}
