/*
 * Extends the WPF DatePicker with a hint text shown in the text box watermark and a read-only
 * mode. The static constructor registers both dependency properties and points the default style
 * key at this type. When the template is applied, the watermark content is set from HintText. If
 * IsReadOnly is true, the calendar button is hidden and the text box is locked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DalbeBex.Controls
{
    public class KDatePicker : DatePicker
    {
        #region properties
        public static readonly DependencyProperty HintTextProperty;
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }
        public static readonly DependencyProperty IsReadOnlyProperty;
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        #endregion

        #region constructor
        static KDatePicker()
        {
            HintTextProperty = DependencyProperty.Register("HintText", typeof(string), typeof(KDatePicker));
            // IsReadOnly defaults to false, so the read-only branch in OnApplyTemplate runs only
            // when it is set explicitly.
            IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(KDatePicker), new PropertyMetadata(false));

            // Makes WPF look up a default style keyed by KDatePicker instead of the DatePicker
            // one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KDatePicker), new FrameworkPropertyMetadata(typeof(KDatePicker)));
        }
        #endregion

        /// <summary>
        /// The inner text box's own template is applied first so that its PART_Watermark element
        /// exists when FindName looks for it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            (GetTemplateChild("PART_TextBox") as DatePickerTextBox).ApplyTemplate();
            ((GetTemplateChild("PART_TextBox") as DatePickerTextBox).Template.FindName("PART_Watermark", (GetTemplateChild("PART_TextBox") as DatePickerTextBox)) as ContentControl).Content = HintText;

            // Hiding the button stops the calendar from being opened, and the text box is made
            // read-only to block typing.
            if (IsReadOnly == true)
            {
                (GetTemplateChild("PART_Button") as Button).Visibility = Visibility.Hidden;
                (GetTemplateChild("PART_TextBox") as DatePickerTextBox).IsReadOnly = true;
            }
        }

    }
}
