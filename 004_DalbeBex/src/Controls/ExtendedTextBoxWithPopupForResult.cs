/*
 * A read-only box holds one result character picked from a popup of buttons. CreateButtons makes
 * one button per space-separated entry of Values plus a blank one; a click sets Result and closes
 * the popup, and OnResultChanged writes Result into Text. Each change of Values rebuilds the
 * buttons.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Read-only box holding one result character; its popup offers the allowed results (Values,
    /// separated by spaces) and an empty one, and the choice becomes Result.
    /// </summary>
    public class ExtendedTextBoxWithPopupForResult : ExtendedTextBoxWithPopup
    {
        /// <summary>
        /// Binds two-way by default, so a pick reaches the bound source without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty ResultProperty = DependencyProperty.Register(nameof(Result), typeof(char?),
            typeof(ExtendedTextBoxWithPopupForResult), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnResultChanged));

        /// <summary>
        /// The default gives the buttons + and -, plus the blank one.
        /// </summary>
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(nameof(Values), typeof(string),
            typeof(ExtendedTextBoxWithPopupForResult), new PropertyMetadata("+ -", OnValuesChanged));

        public ExtendedTextBoxWithPopupForResult()
        {
            IsReadOnly = true;
            HorizontalContentAlignment = HorizontalAlignment.Center;
            // Change callbacks do not run for a default value, so without this call the default
            // Values would leave the popup empty.
            CreateButtons();
        }

        public char? Result
        {
            get { return (char?)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        public string Values
        {
            get { return (string)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        private static void OnResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (ExtendedTextBoxWithPopupForResult)d;
            // Null and '\0' both show as empty text; any other character shows as itself.
            box.Text = e.NewValue == null || (char)e.NewValue == '\0' ? "" : e.NewValue.ToString();
        }

        private static void OnValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((ExtendedTextBoxWithPopupForResult)d).CreateButtons();

        private void CreateButtons()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            // Only an entry's first character becomes the result: with Values "OK NO" the buttons
            // read OK and NO but set 'O' and 'N'.
            foreach (string value in (Values ?? "").Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                panel.Children.Add(CreateButton(value, value[0]));
            // The blank button sets Result to null, which empties the box.
            panel.Children.Add(CreateButton(" ", null));
            ContentPopup = panel;
        }

        private Button CreateButton(string text, char? result)
        {
            var button = new Button { Content = text, MinWidth = 24, Margin = new Thickness(1) };
            button.Click += (s, e) =>
            {
                Result = result;
                PopupIsOpen = false;
            };
            return button;
        }
    }
}
