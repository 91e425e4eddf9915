/*
 * Keeps a rich text box's document and an RTF string property in sync in both directions. Setting
 * Rtf loads the markup into the whole document, and editing the document serializes it back into
 * Rtf. The IsUpdatedRtf flag stops each direction from triggering the other. Both paths reapply
 * the control's FontSize and FontFamily to the entire document. Selection changes set the bold,
 * italic and underline toggle buttons from the formatting under the selection, and static helpers
 * convert RTF to streams or plain text.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace DalbeBex.Controls
{
    public class KRichTextBox : RichTextBox
    {
        /// <summary>
        /// True while one sync direction is running; OnRtfChanged and KRichTextBox_TextChanged both
        /// return early when it is set.
        /// </summary>
        bool IsUpdatedRtf;
        static KRichTextBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(KRichTextBox), new FrameworkPropertyMetadata(typeof(KRichTextBox)));
        }

        public KRichTextBox()
        {
            SelectionChanged += KRichTextBox_SelectionChanged;
            TextChanged += KRichTextBox_TextChanged;
        }

        public static readonly DependencyProperty RtfProperty = DependencyProperty.Register("Rtf",
            typeof(string),
            typeof(KRichTextBox),
            new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true, PropertyChangedCallback = OnRtfChanged });

        public string Rtf
        {
            get
            {
                return (string)GetValue(RtfProperty);
            }
            set
            {
                SetValue(RtfProperty, value);
            }
        }

        /// <summary>
        /// A null, non-string or whitespace value skips loading, so the current document is kept
        /// but still gets the default font.
        /// </summary>
        private static void OnRtfChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rtb = d as KRichTextBox;
            if (rtb == null) return;
            if (rtb.IsUpdatedRtf) return;
            rtb.IsUpdatedRtf = true;
            try
            {

            // The TextChanged handler is detached while the document content is replaced.
            rtb.TextChanged -= new TextChangedEventHandler(KRichTextBox_TextChanged);

            string rtf = "";

            if (e.NewValue is string) rtf = e.NewValue as string;

            if (!string.IsNullOrWhiteSpace(rtf))
            {
                var text = new TextRange((rtb.Document.ContentStart), rtb.Document.ContentEnd);
                var memoryStream = LoadRtf(rtf);
                text.Load(memoryStream, DataFormats.Rtf);
            }
            DefaultSettings(rtb);
            }
            finally
            {
            // Removing before adding leaves a single subscription whether or not the detach above
            // ran.
            rtb.TextChanged -= new TextChangedEventHandler(KRichTextBox_TextChanged);
            rtb.TextChanged += new TextChangedEventHandler(KRichTextBox_TextChanged);

            rtb.IsUpdatedRtf = false;
            }
        }

        /// <summary>
        /// Reapplying the default font changes the document itself; IsUpdatedRtf keeps that from
        /// recursing. It also makes OnRtfChanged return without reloading when Rtf is set below.
        /// </summary>
        private static void KRichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var rtb = sender as KRichTextBox;

            if (rtb == null || rtb.IsUpdatedRtf) return;
            rtb.IsUpdatedRtf = true;

            DefaultSettings(rtb);
            TextRange text = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                text.Save(memoryStream, DataFormats.Rtf);
                rtb.Rtf = SaveRtf(memoryStream);
            }

            rtb.IsUpdatedRtf = false;
        }

        private static void DefaultSettings(KRichTextBox sender)
        {
            TextRange text = new TextRange(sender.Document.ContentStart, sender.Document.ContentEnd);

            text.ApplyPropertyValue(System.Windows.Controls.Control.FontSizeProperty, sender.FontSize);
            text.ApplyPropertyValue(System.Windows.Controls.Control.FontFamilyProperty, sender.FontFamily);
        }

        /// <summary>
        /// Writes the string with StreamWriter's default encoding and rewinds to 0 for reading. The
        /// writer is not disposed, because that would close the returned stream, which the caller
        /// owns. Null becomes an empty stream.
        /// </summary>
        public static MemoryStream LoadRtf(string rtf)
        {
            MemoryStream memoryStream = new MemoryStream();

            var streamWriter = new StreamWriter(memoryStream);
            if (rtf == null) rtf = string.Empty;

            streamWriter.Write(rtf);
            streamWriter.Flush();
            memoryStream.Position = 0;

            return memoryStream;
        }

        /// <summary>
        /// Rewinds first, because TextRange.Save leaves the position at the end.
        /// </summary>
        private static string SaveRtf(MemoryStream memory)
        {
            memory.Position = 0;
            return new StreamReader(memory).ReadToEnd();
        }

        /// <summary>
        /// Loads the RTF into a detached FlowDocument and returns its text without formatting; null
        /// or whitespace gives an empty string.
        /// </summary>
        public static string GetPlainTextFromRTF(string rtfValue)
        {
            if (string.IsNullOrWhiteSpace(rtfValue))
            {
                return string.Empty;
            }

            var document = new FlowDocument();
            var range = new TextRange(document.ContentStart, document.ContentEnd);

            using (var memoryStream = LoadRtf(rtfValue))
            {
                range.Load(memoryStream, DataFormats.Rtf);
                return range.Text;
            }
        }

        private void KRichTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            UpdateToogleButtonState();
        }

        /// <summary>
        /// Template parts are looked up by name on every selection change; a part that is missing
        /// or is not a ToggleButton is skipped.
        /// </summary>
        private void UpdateToogleButtonState()
        {
            UpdateItemCheckedState(Template.FindName("PART_ButtonBold", this) as ToggleButton, TextElement.FontWeightProperty, FontWeights.Bold);
            UpdateItemCheckedState(Template.FindName("PART_ButtonItalic", this) as ToggleButton, TextElement.FontStyleProperty, FontStyles.Italic);
            UpdateItemCheckedState(Template.FindName("PART_ButtonUnderline", this) as ToggleButton, Inline.TextDecorationsProperty, TextDecorations.Underline);
        }

        /// <summary>
        /// GetPropertyValue returns UnsetValue when the selection mixes values, so a selection that
        /// is only partly bold, for example, shows the button unchecked.
        /// </summary>
        private void UpdateItemCheckedState(ToggleButton button, DependencyProperty formattingProperty, object expectedValue)
        {
            if (button == null) return;

            var currentValue = Selection.GetPropertyValue(formattingProperty);
            button.IsChecked = currentValue != DependencyProperty.UnsetValue && (currentValue?.Equals(expectedValue) ?? false);
        }

        public static readonly DependencyProperty MenuPopupProperty = DependencyProperty.Register("MenuPopup",
            typeof(UIElement),
            typeof(KRichTextBox), new PropertyMetadata(null));

        public UIElement MenuPopup
        {
            get { return (UIElement)GetValue(MenuPopupProperty); }
            set { SetValue(MenuPopupProperty, value); }
        }

        public static readonly DependencyProperty PopupShowProperty = DependencyProperty.Register(
            "PopupShow",
            typeof(bool),
            typeof(KRichTextBox), new PropertyMetadata(false));

        public bool PopupShow
        {
            get { return (bool)GetValue(PopupShowProperty); }
            set { SetValue(PopupShowProperty, value); }
        }
    }
}
