using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents.Section.Division
{
    /// <summary>
    /// Cuts the text of a body text box into parts by whole lines: the first part fills the height
    /// left on the page, each next part a full page. The parts are new read-only text boxes made by
    /// the control, so the body itself and its binding stay untouched.
    /// </summary>
    public class TextBoxDivider
    {
        private readonly IControlMultiPart<TextBox> _multiPart;

        public KSekcja Body { get; }

        public TextBoxDivider(KSekcja body, IControlMultiPart<TextBox> multiPart)
        {
            Body = body;
            _multiPart = multiPart;
        }

        public TextBox BodyTextBox => Body.ControlElement == null ? null : _multiPart.SelectInnerControl(Body.ControlElement);

        public double BodyHeight => Body.BoxControl?.MeasureHeight ?? 0.0;

        /// <summary>
        /// Character index where each part starts, the first always 0; one entry means no cut.
        /// Null with needPlaceInDocument set when the text box has not been laid out yet.
        /// </summary>
        public List<int> CalculateBreaks(double firstPartHeight, double pageHeight, out FrameworkElement needPlaceInDocument)
        {
            needPlaceInDocument = null;
            var textBox = BodyTextBox;
            if (textBox == null)
                return new List<int> { 0 };
            int lineCount = textBox.LineCount;
            if (lineCount < 0 || !textBox.IsLoaded)
            {
                needPlaceInDocument = textBox;
                return null;
            }
            if (lineCount <= 1)
                return new List<int> { 0 };

            double lineHeight = textBox.ExtentHeight / lineCount;
            if (double.IsNaN(lineHeight) || lineHeight <= 0.0)
                return new List<int> { 0 };
            // Padding, borders and anything else around the text repeat in every part.
            double chrome = Math.Max(0.0, BodyHeight - lineCount * lineHeight);

            var breaks = new List<int> { 0 };
            int line = Math.Max(0, (int)Math.Floor((firstPartHeight - chrome) / lineHeight));
            int linesPerPage = Math.Max(1, (int)Math.Floor((pageHeight - chrome) / lineHeight));
            if (line == 0)
            {
                // Nothing fits on this page: the first part starts a page and gets a full page.
                line = linesPerPage;
            }
            while (line < lineCount)
            {
                breaks.Add(textBox.GetCharacterIndexFromLineIndex(line));
                line += linesPerPage;
            }
            return breaks;
        }

        /// <summary>
        /// A new part showing the text from start up to end (or to the end of the text).
        /// </summary>
        public KSekcja CreatePart(int start, int end)
        {
            string text = BodyTextBox?.Text ?? string.Empty;
            end = end < 0 || end > text.Length ? text.Length : end;
            start = Math.Min(start, end);
            var part = _multiPart.CreateNewPart();
            var partTextBox = _multiPart.SelectInnerControl(part.ControlElement);
            partTextBox.Text = text.Substring(start, end - start).TrimEnd('\r', '\n');
            partTextBox.IsReadOnly = true;
            return part;
        }
    }
}
