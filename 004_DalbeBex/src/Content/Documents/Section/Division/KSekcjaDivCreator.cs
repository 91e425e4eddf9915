using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;

namespace DalbeBex.Content.Documents.Section.Division
{
    /// <summary>
    /// Builds divisible sections from controls.
    /// </summary>
    public static class KSekcjaDivCreator
    {
        /// <summary>
        /// The control itself is the divisible body; there is no separate header.
        /// </summary>
        public static KSekcjaDiv Create(IControlMultiPart<TextBox> control)
        {
            return new KSekcjaDiv(new TextBoxDivider(new KSekcja((FrameworkElement)control, true), control), null);
        }

        /// <summary>
        /// A header kept whole with a body that may be divided. A body that is no IControlMultiPart
        /// is divided through its first text box, the parts being text boxes of that text box's style.
        /// </summary>
        public static KSekcjaDiv Create(FrameworkElement header, FrameworkElement body)
        {
            var multiPart = body as IControlMultiPart<TextBox> ?? new ControlMultiPartProxy<TextBox>
            {
                InnerControlSelector = element => element as TextBox ?? WPFCommonFunctions.FindVisualChild<TextBox>(element),
                NewPartCreator = () =>
                {
                    var source = WPFCommonFunctions.FindVisualChild<TextBox>(body);
                    return new KSekcja(new TextBox { Style = source?.Style, TextWrapping = TextWrapping.Wrap }, true);
                }
            };
            return new KSekcjaDiv(new TextBoxDivider(new KSekcja(body, true), multiPart), new KSekcja(header, true));
        }
    }
}
