/*
 * Provides the input cell for one score on a card: keys typed into textBox are mapped to a fixed
 * set of score strings, and each accepted entry moves focus to the next or previous field and
 * raises ChangedFieldView. The picker buttons do the same through Button_Click, so the keyboard
 * and mouse paths end in activationNextControl. SferaValue holds the item being scored; setting it
 * renders its BBCode description into info. VisibleShowMore drives the expanded view, and both
 * properties raise PropertyChanged so the markup can bind to them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CSharpClasses.Common;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.KORP.Elementy
{
    public partial class CardFieldSfera : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Item whose description is shown in info; changing it re-renders the text.
        /// </summary>
        private KorpAbilityAttempt _sferaValue;
        /// <summary>
        /// Starts collapsed, so the extended description is hidden until the user clicks to expand
        /// it.
        /// </summary>
        private Visibility _visibleShowMore = Visibility.Collapsed;

        /// <summary>
        /// Raised after focus has moved, each time the score text is set by a key or a button.
        /// </summary>
        public event SimpleEventHandler ChangedFieldView;

        /// <summary>
        /// Keeps the event's backing field out of serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public CardFieldSfera()
        {
            InitializeComponent();
            // Both handlers are needed: value keys are handled on press, while Backspace and
            // Delete act on release.
            textBox.KeyDown += ExtTextBox_KeyDown;
            textBox.KeyUp += ExtTextBox_KeyUp;
            textBox.FontSize = 12;
            textBox.TextAlignment = TextAlignment.Center;
            textBox.Padding = new Thickness(0, 5, 0, 0);
        }

        /// <summary>
        /// Backspace and Delete clear the score on key release. Backspace steps focus back
        /// to the previous field; Delete goes forward. Space is handled on key press.
        /// </summary>
        private void ExtTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBox.IsReadOnly)
            {
                return;
            }

            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                textBox.Text = "";
                e.Handled        = true;
                textBox.PopupIsOpen = false;
                activationNextControl(e.Key == Key.Back);
            }
        }

        /// <summary>
        /// Marks every key other than Tab as handled, so free typing never reaches the box. Only
        /// the keys listed below change the text and move focus; any other key is swallowed without
        /// effect.
        /// </summary>
        private void ExtTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (textBox.IsReadOnly)
            {
                return;
            }

            // Tab is left unhandled so normal focus traversal still works.
            if (e.Key == Key.Tab)
            {
                return;
            }

            var isKey = true;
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
                case Key.Return:
                case Key.Space:
                    // Return and Space store an empty score and still advance, so they skip a
                    // field while leaving it blank.
                    textBox.Text = "";
                    break;
                case Key.N:
                case Key.Multiply:
                    textBox.Text = "nd";
                    break;
                case Key.Divide:
                case Key.Oem2:
                    textBox.Text = "+/-";
                    break;
                default:
                    isKey = false;
                    break;
            }

            e.Handled = true;

            if (!isKey)
            {
                return;
            }

            textBox.PopupIsOpen = false;
            activationNextControl();
        }
        
        /// <summary>
        /// Focus moves before ChangedFieldView is raised, so handlers see focus already on the
        /// neighbouring field.
        /// </summary>
        private void activationNextControl(bool back = false)
        {
            if (back)
            {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
            else
            {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            ChangedFieldView?.Invoke(this);
        }

        /// <summary>
        /// The clicked button's caption becomes the score, so the picker offers exactly the values
        /// that appear as button content.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            textBox.PopupIsOpen = false;
            textBox.Text        = (sender as Button).Content.ToString();
            activationNextControl();
        }

        public Visibility VisibleShowMore
        {
            get { return _visibleShowMore; }
            set
            {
                if (_visibleShowMore == value)
                {
                    return;
                }

                _visibleShowMore = value;
                OnPropertyChanged("VisibleShowMore");
            }
        }

        /// <summary>
        /// Any value other than Visible, including Hidden, switches to Visible.
        /// </summary>
        private void ExtendFieldValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (VisibleShowMore == Visibility.Visible)
            {
                VisibleShowMore = Visibility.Collapsed;
            }
            else
            {
                VisibleShowMore = Visibility.Visible;
            }
        }

        public KorpAbilityAttempt SferaValue
        {
            get { return _sferaValue; }
            set
            {
                // An equal value returns early, so the description is not rebuilt and no change
                // event fires.
                if (Equals(_sferaValue, value))
                {
                    return;
                }

                _sferaValue = value;
                // The description is rendered before PropertyChanged is raised, so listeners see
                // info already updated.
                OnSferaValueChanged();
                OnPropertyChanged("SferaValue");
            }
        }

        private void OnSferaValueChanged()
        {
            if (SferaValue != null)
            {
                CSharpClasses.Controls.BBCode.ConvertBBCodeToInline(info.Inlines, SferaValue.Description);
            }
            else
            {
                // A null item leaves the description area empty instead of keeping the old text.
                info.Inlines.Clear();
            }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
