/*
 * Edits one answer cell of a row for a single ability. RefreshValue binds the text box two-way to
 * the column "P" plus the age level of SferaValue.Parent, in the DataRowView held in DataContext.
 * It rebinds whenever the row or SferaValue changes. Keyboard handling admits only "+", "-" or an
 * empty value, and so does a popup button whose caption is copied in. After each entry, focus
 * moves to the next or previous field and ChangedFieldView is raised. SferaValue also supplies a
 * BBCode description rendered into info, and a mouse click toggles VisibleShowMore.
 */
using DalbeBex;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DalbeBex.Common;
using DalbeBex.Controls;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;

namespace BridaZa.DataGov.KORP.Version.Elementy
{
    /// <summary>
    /// Interaction logic for CardFieldSferaKORPD.xaml
    /// </summary>
    public partial class CardFieldSferaKORPD : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with this control as its argument after a value is entered from the keyboard or a
        /// popup button, once focus has already moved.
        /// </summary>
        public event SimpleEventHandler ChangedFieldView;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts collapsed. ExtendFieldValue_MouseDown flips it between Visible and Collapsed, and
        /// the setter notifies only on a real change.
        /// </summary>
        private Visibility visibleShowMore = System.Windows.Visibility.Collapsed;
        public Visibility VisibleShowMore
        {
            get { return visibleShowMore; }
            set 
            {
                if (visibleShowMore == value) return;
                visibleShowMore = value;
                OnPropertyChanged(nameof(VisibleShowMore));
            }
        }

        #region constructors

        public CardFieldSferaKORPD()
        {
            DataContextChanged += CardFieldSferaKORPD_DataContextChanged;

            // InitializeComponent creates textBox, so the key subscriptions and visual settings
            // below must come after it.
            InitializeComponent();

            // дополнительно подписываемся поскольку это надежнее, чем с помощью ItemsControl.PreviewKeyDown
            textBox.KeyDown += ExtTextBox_KeyDown;
            textBox.KeyUp += ExtTextBox_KeyUp;

            // настройки
            textBox.FontSize = 12;
            textBox.TextAlignment = TextAlignment.Center;
            textBox.Padding = new System.Windows.Thickness(0, 5, 0, 0);
        }

        #endregion

        private void CardFieldSferaKORPD_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new row has to be rebound to the age-level column of the current SferaValue.
            RefreshValue();
        }

        private void ExtTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBox.IsReadOnly) return;
            // Back and Delete take effect only here, on release, because KeyDown marks them
            // handled without setting a value. Back returns focus to the previous field; Delete
            // goes to the next.
            if (e.Key == Key.Back | e.Key == Key.Delete)
            {
                // Clearing Text writes an empty value back to the row through the two-way binding
                // built in RefreshValue, if one is set.
                textBox.Text = "";
                e.Handled = true;
                textBox.PopupIsOpen = false;
                activationNextControl(e.Key == Key.Back);
            }
        }

        private void ExtTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (textBox.IsReadOnly) return;
            if (e.Key == Key.Tab) 
            {
                return; // пропускаем Tab, чтобы работал обычный переход между полями
            }
            // Only plus, minus, Enter and Space produce a value. For example, OemMinus stores "-"
            // and Space clears the field.
            bool DoHandled = true;
            switch (e.Key)
            {
                // не забываем, что клавиши могут отличаться в зависимости от языковой раскладки!
                case Key.Add: // только цифровая клавиатура

                case Key.OemPlus: // основная клавиатура
                    textBox.Text = "+";
                    break;
                case Key.Subtract: // только цифровая клавиатура

                case Key.OemMinus: // основная клавиатура
                    textBox.Text = "-";
                    break;
                case Key.Enter:
                case Key.Space:
                    textBox.Text = "";
                    break;
                default:
                    DoHandled = false;
                    break;
            }
            // Every key except Tab is marked handled, even unrecognised ones, so ordinary
            // characters never reach the text box.
            e.Handled = true;
            if (!DoHandled) return; // если введено некорректное значение - пропускаем

            textBox.PopupIsOpen = false;
            activationNextControl();
        }

        private void activationNextControl(bool back = false)
        {
            if (back) textBox.MoveFocus(new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous));            
            else textBox.MoveFocus(new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
            if (ChangedFieldView != null) ChangedFieldView(this);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            textBox.PopupIsOpen = false;
            // The button caption becomes the value, and the two-way binding writes it to the row
            // at once.
            textBox.Text = (sender as Button).Content.ToString();
            activationNextControl();
        }

        // вывод описания выбранного значения
        private void OnSferaValueChanged()
        {
            // The description is BBCode converted into inlines of info. RefreshValue follows
            // because the bound column depends on SferaValue.Parent.Age.
            if (SferaValue != null) BBCode.ConvertBBCodeToInline(info.Inlines, SferaValue.Description);
            else info.Inlines.Clear();
            RefreshValue();
        }

        BridaZa.DataGov.KORP.Version.Structure.KorpAbilityAttempt sferaValue = null;
        public BridaZa.DataGov.KORP.Version.Structure.KorpAbilityAttempt SferaValue 
        { 
            get { return sferaValue; }
            set
            {
                // Object.Equals also copes with nulls, so assigning the same value or null twice
                // does nothing.
                if (Object.Equals(sferaValue, value)) return;
                sferaValue = value;
                // The description and binding are updated before PropertyChanged, so listeners see
                // the refreshed field.
                OnSferaValueChanged();
                OnPropertyChanged(nameof(SferaValue));
            }
        }

        private void ExtendFieldValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // если информация отображается - скрываем
            // если спрятана - раскрываем
            if (VisibleShowMore == System.Windows.Visibility.Visible) VisibleShowMore = System.Windows.Visibility.Collapsed;
            else VisibleShowMore = System.Windows.Visibility.Visible;
        }

        private void RefreshValue()
        {
            var dataRow = DataContext as System.Data.DataRowView;

            // The old binding is removed first, so when the row, value or parent is missing the
            // text box stays unbound instead of writing to an old column.
            BindingOperations.ClearBinding(textBox, TextBox.TextProperty);
            if (DataContext == null || SferaValue == null || SferaValue.Parent == null) return;
            // The parent's age text becomes a level number that picks the column. For example,
            // level 3 binds to "P3" of the row.
            int poziom = PoziomWiekowyKORP.ConvertStringToInt(SferaValue.Parent.Age);
            // TwoWay with PropertyChanged pushes every change of Text straight into the
            // DataRowView.
            var binding = new Binding("P" + poziom.ToString())
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Source = dataRow
            };
            textBox.SetBinding(TextBox.TextProperty, binding);
        }
    }
}
