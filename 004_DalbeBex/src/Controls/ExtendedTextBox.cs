/*
 * Turns every edit into a preview of the whole resulting text before the edit happens. Typed text,
 * the Enter, Space and Escape keys, and the cut, delete, paste, undo, redo and word-delete
 * commands are each converted into the full proposed text, which is raised as the tunnelling
 * PreviewTextChanged event. If any handler sets Handled, the original input or command event is
 * marked handled, which cancels the edit. The default handler, defaultPreviewTextChanged, measures
 * the proposed text with FormattedText against the space the control has. It steps FontSize down
 * toward MinFontSize until the text fits, and it rejects text that would exceed MaxLines or,
 * unless AllowOverflow is set, still cannot fit. MeasureOverride stores the last layout constraint
 * as a fallback size for that measurement, and lastCaluclateString caches the last accepted text
 * so the same text is not measured twice.
 */
using DalbeBex.Controls.Events;
using CSharpClasses.Controls.Events;
using DalbeBex.Controls.Primitive.Enums;
using DalbeBex.Diagnostic;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace DalbeBex.Controls
{
    [TemplatePart(Name = "PART_ExtendedContentHost", Type = typeof(FrameworkElement))]
    public partial class ExtendedTextBox : Primitive.KTextBoxBase
    {
        /// <summary>
        /// Appended to the measured copy when the proposed text ends in a line break or a space, so
        /// that the trailing whitespace is followed by a character and counts toward the measured
        /// height or width.
        /// </summary>
        private static readonly string NEWLINE_CHECK_CHAR = "\u200B";
        /// <summary>
        /// Written by MeasureOverride on every measure pass. defaultPreviewTextChanged uses it only
        /// when the explicit maximum size is infinite, and falls back to the scroll viewer's
        /// RenderSize when this value is infinite too.
        /// </summary>
        private Size _avaliableMaxSize;

        /// <summary>
        /// Written by defaultPreviewTextChanged when text cannot fit even at MinFontSize. The value
        /// ending in WithoutBackround is used when the overflow comes from a line break, and the
        /// font is reset to the current FontSize. The value ending in WithBackround is used when
        /// the font is clamped to a MinFontSize that differs from the current size.
        /// </summary>
        public enum TextOverflowedType
        {
            NoOverflowed,
            OverflowedWithBackround,
            OverflowedWithoutBackround
        }

        /// <summary>
        /// Tunnel routing runs handlers from the root down to this box. A handler that sets Handled
        /// stops later handlers that were added without handledEventsToo, and textChange reads
        /// Handled as the veto.
        /// </summary>
        public static readonly RoutedEvent PreviewTextChangedEvent =
            EventManager.RegisterRoutedEvent("PreviewTextChanged", RoutingStrategy.Tunnel,
                                              typeof(ExtendedTextChangedEventHandler), typeof(ExtendedTextBox));

        public event ExtendedTextChangedEventHandler PreviewTextChanged
        {
            add
            {
                AddHandler(PreviewTextChangedEvent, value);
            }
            remove
            {
                RemoveHandler(PreviewTextChangedEvent, value);
            }
        }

        /// <summary>
        /// When true, Undo and Redo are previewed by actually performing them to read the resulting
        /// Text and then reversing them before the event is raised.
        /// </summary>
        public bool PreviewUndoEnabled { get; set; }
        /// <summary>
        /// When false, text that still does not fit after shrinking to MinFontSize is rejected.
        /// When true, it is accepted with the clamped or reset font size.
        /// </summary>
        public bool AllowOverflow { get; set; }
        private TextOverflowedType textOverflowed;
        /// <summary>
        /// Field-backed with no notification. Apart from the constructor's initial value, this
        /// class only ever assigns it one of the two overflow values.
        /// </summary>
        public TextOverflowedType TextOverflowed
        {
            get { return textOverflowed; }
            set
            {
                textOverflowed = value;
            }
        }

        /// <summary>
        /// With the default of -1 or any value that is not positive, each measurement starts from
        /// the current FontSize, so the size can only shrink. A positive value is the starting
        /// size, so removing text lets the font grow back to it. For example, with MaxFontSize 24
        /// and FontSize 12, short text is measured at 24 and the box is set to 24.
        /// </summary>
        public static readonly DependencyProperty MaxFontSizeProperty =
                                     DependencyProperty.Register("MaxFontSize", typeof(double), typeof(ExtendedTextBox),
                                     new PropertyMetadata(-1.0));
        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double MaxFontSize
        {
            get
            {
                return (double)GetValue(MaxFontSizeProperty);
            }
            set
            {
                SetValue(MaxFontSizeProperty, value);
            }
        }

        /// <summary>
        /// The shrink loop breaks as soon as the working size drops below this value. With the
        /// default of -1 that check never ends the loop, and only a fitting measurement does.
        /// </summary>
        public static readonly DependencyProperty MinFontSizeProperty =
                                      DependencyProperty.Register("MinFontSize", typeof(double), typeof(ExtendedTextBox),
                                      new PropertyMetadata(-1.0));
        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double MinFontSize
        {
            get
            {
                return (double)GetValue(MinFontSizeProperty);
            }
            set
            {
                SetValue(MinFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Step size of the shrink loop. For example, a start of 20, a minimum of 12 and a delta of
        /// 4 try 16, then 12, then 8.
        /// </summary>
        public static readonly DependencyProperty DeltaFontSizeProperty =
                                      DependencyProperty.Register("DeltaFontSize", typeof(double), typeof(ExtendedTextBox),
                                      new PropertyMetadata(1.0));
        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double DeltaFontSize
        {
            get
            {
                return (double)GetValue(DeltaFontSizeProperty);
            }
            set
            {
                SetValue(DeltaFontSizeProperty, value);
            }
        }


        private bool _disableDefaultPreviewTextChanged;
        /// <summary>
        /// The setter adds or removes both defaultPreviewTextChanged and RegexPreviewTextChanged as
        /// PreviewTextChanged handlers. Each assignment of false adds another registration of each
        /// handler, and each assignment of true removes one.
        /// </summary>
        public bool DisableDefaultPreviewTextChanged
        {
            get
            {
                return _disableDefaultPreviewTextChanged;
            }
            set
            {
                _disableDefaultPreviewTextChanged = value;
                if (_disableDefaultPreviewTextChanged)
                {
                    PreviewTextChanged -= new ExtendedTextChangedEventHandler(defaultPreviewTextChanged);
                    //IMPORTANT: if a control is IsInitialized = false then PreviewTextChange will fire when it is been initialize (Activates the Text setter),
                    //  so please make sure all of ADDITIONAL_MAKE_SURE_IS_INITIALIZED are added.
                    //ADDITIONAL_MAKE_SURE_IS_INITIALIZED
                    PreviewTextChanged -= new ExtendedTextChangedEventHandler(RegexPreviewTextChanged);
                }
                else
                {
                    PreviewTextChanged += new ExtendedTextChangedEventHandler(defaultPreviewTextChanged);
                    //IMPORTANT: if a control is IsInitialized = false then PreviewTextChange will fire when it is been initialize (Activates the Text setter),
                    //  so please make sure all of ADDITIONAL_MAKE_SURE_IS_INITIALIZED are added.
                    //ADDITIONAL_MAKE_SURE_IS_INITIALIZED
                    PreviewTextChanged += new ExtendedTextChangedEventHandler(RegexPreviewTextChanged);
                }
            }
        }

        /// <summary>
        /// In read-only mode this returns before the base call. Enter never reaches the base call.
        /// With room left below MaxLines it previews a line-break insertion, but only if
        /// AcceptsReturn is set. At or above MaxLines it is swallowed. Escape collapses the
        /// selection to the caret. Space is previewed as a one-character insertion, and if a
        /// handler vetoes it the base still runs with Handled already set.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (IsReadOnly == true) return;
            switch (e.Key)
            {
                case Key.Enter:
                    if (LineCount < MaxLines)
                    {
                        if (AcceptsReturn == true)
                        {
                            textInput(e, Environment.NewLine);
                        }
                    }
                    else
                    {
                        e.Handled = true;
                        return;
                    }
                    return;
                case Key.Escape:
                    Select(CaretIndex, 0);
                    break;
                case Key.Space:
                    textInput(e, " ");
                    break;
            }
            //ADDITIONAL_MAKE_SURE_IS_INITIALIZED
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Typed text is previewed as a replacement of the selection or as an insertion at the
        /// caret. The base handler runs only if no preview handler vetoed the text.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (IsReadOnly == true) return;
            textInput(e, e.Text);
            if (e.Handled == false)
            {
                base.OnPreviewTextInput(e);
            }
        }

        /// <summary>
        /// The single point where the preview event is raised. Subclasses can override it to
        /// inspect or suppress the preview before routing.
        /// </summary>
        protected virtual void OnPreviewTextChanged(ExtendedTextChangedEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// Command preview. For each supported command it computes the text the command would
        /// produce and calls the text helpers, which set e.Handled and so block the command when a
        /// preview handler vetoes. Commands not listed here pass through untouched.
        /// </summary>
        private void previewExecutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Delete)
            {
                int startIndex = SelectionStart;
                int count = SelectionLength;
                if (count > 0)
                {
                    textDelete(e, startIndex, count);
                }
            }
            else if (e.Command == ApplicationCommands.Paste)
            {
                try
                {
                    // Any exception here, such as one from clipboard access or a missing string on
                    // the clipboard, is logged and leaves the command unhandled, so the paste then
                    // runs without a preview.
                    string text = (string)Clipboard.GetDataObject().GetData(typeof(string));
                    if (AcceptsReturn == false)
                    {
                        if (text.Contains('\r') || text.Contains('\n'))
                        {
                            // Single-line boxes keep only the text before the first CR or LF. For
                            // example, "ab\ncd\r" gives the indexes [5, 2], the smallest is 2, and
                            // the result is "ab".
                            int foundIndex = new int[] { text.IndexOf('\r'), text.IndexOf('\n') }.Where(x => x >= 0).OrderBy(x => x).First();
                            text = text.Substring(0, foundIndex);
                        }
                    }
                    textInput(e, text);
                }
                catch (Exception ex)
                {
                    LogFile.Report(TraceEventType.Error, ex);
                }
            }
            else
            {
                if (PreviewUndoEnabled)
                {
                    if (e.Command == ApplicationCommands.Undo)
                    {
                        // If there is nothing to undo, this returns with no preview. Otherwise
                        // Redo restores the current text after the undone text has been read, and
                        // the preview carries no inserted text.
                        if (Undo() == false) return;
                        string undoText = Text;
                        Redo();
                        textChange(e, TextChangedType.Undo, undoText, null);
                    }
                    else if (e.Command == ApplicationCommands.Redo)
                    {
                        if (Redo() == false) return;
                        string redoText = Text;
                        Undo();
                        textChange(e, TextChangedType.Redo, redoText, null);
                    }
                }
                // Backspace with a selection deletes the selection. Without one it deletes the
                // character before the caret. At caret 0 with no selection nothing is previewed.
                if (e.Command == EditingCommands.Backspace)
                {
                    int caretIndex = SelectionStart;
                    int count = SelectionLength;
                    if (count > 0 || caretIndex > 0)
                    {
                        //check selection
                        if (count > 0)
                        {
                            textDelete(e, caretIndex, count);
                        }
                        else
                        {
                            textDelete(e, caretIndex - 1, 1);
                        }
                    }
                }
                else if (e.Command == EditingCommands.Delete)
                {
                    int caretIndex = SelectionStart;
                    int count = SelectionLength;
                    // Delete removes the selection or the character after the caret. At the end of
                    // the text with no selection nothing is previewed.
                    if (count > 0 || caretIndex < Text.Length)
                    {
                        //check selection
                        if (count > 0)
                        {
                            textDelete(e, caretIndex, count);
                        }
                        else
                        {
                            textDelete(e, caretIndex, 1);
                        }
                    }
                }
                else if (e.Command == EditingCommands.DeleteNextWord)
                {
                    // Skips the rest of the current word and then the whitespace after it, from
                    // CaretIndex regardless of any selection. For "foo bar" with the caret at 0,
                    // the index moves to 3 and then 4, so "foo " is deleted.
                    string text = Text;
                    int textLength = text.Length;
                    int origCaretIndex = CaretIndex;
                    int caretIndex = origCaretIndex;

                    while (caretIndex < textLength && !char.IsWhiteSpace(text[caretIndex]))
                    {
                        caretIndex++;
                    }
                    while (caretIndex < textLength && char.IsWhiteSpace(text[caretIndex]))
                    {
                        caretIndex++;
                    }
                    if (caretIndex > origCaretIndex)
                    {
                        textDelete(e, origCaretIndex, caretIndex - origCaretIndex);
                    }
                }
                else if (e.Command == EditingCommands.DeletePreviousWord)
                {
                    // For "foo bar  " with the caret at 9, the first loop skips two spaces to 7
                    // and the second skips "bar" to 4, so the range from 4 to 9, "bar  ", is
                    // deleted.
                    string text = Text;
                    int textLength = text.Length;
                    int origCaretIndex = CaretIndex;
                    int caretIndex = origCaretIndex;

                    //Remove the white space at the front.
                    while (caretIndex > 0 && char.IsWhiteSpace(text[caretIndex - 1]))
                    {
                        caretIndex--;
                    }
                    while (caretIndex > 0 && !char.IsWhiteSpace(text[caretIndex - 1]))
                    {
                        caretIndex--;
                    }
                    if (origCaretIndex > caretIndex)
                    {
                        textDelete(e, caretIndex, origCaretIndex - caretIndex);
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty selection becomes a replace preview. Otherwise the text is inserted at
        /// SelectionStart.
        /// </summary>
        private void textInput(RoutedEventArgs e, string text)
        {
            int startIndex = SelectionStart;
            int count = SelectionLength;
            if (count > 0)
            {
                textReplace(e, startIndex, count, text);
            }
            else
            {
                textInsert(e, startIndex, text);
            }
        }

        /// <summary>
        /// Only ranges that lie inside the current text are previewed. For other ranges no event is
        /// raised and the command proceeds unpreviewed.
        /// </summary>
        private void textDelete(RoutedEventArgs e, int startIndex, int count)
        {
            if (Text.Length >= startIndex + count)
            {
                textChange(e, TextChangedType.Delete, Text.Remove(startIndex, count), null);
            }
        }

        /// <summary>
        /// An index at or past the end is clamped to Text.Length. For empty text that length is 0.
        /// </summary>
        private void textInsert(RoutedEventArgs e, int startIndex, string text)
        {
            if (Text.Length <= startIndex)
            {
                if (Text.Length > 0)
                {
                    startIndex = Text.Length;
                }
                else
                {
                    startIndex = 0;
                }
            }
            textChange(e, TextChangedType.Insert, Text.Insert(startIndex, text), text);
        }

        private void textReplace(RoutedEventArgs e, int startIndex, int count, string text)
        {
            // The selection is removed and the new text is inserted at the same index. For
            // example, "hello" with "ell" selected (start 1, count 3) and "a" typed gives "hao".
            textChange(e, TextChangedType.Replace, Text.Remove(startIndex, count).Insert(startIndex, text), text);
        }

        /// <summary>
        /// No event is raised when the result equals the current text, for example when a selection
        /// is replaced with identical text. A veto marks the caller's input or command event
        /// handled, which stops the edit.
        /// </summary>
        private void textChange(RoutedEventArgs e, TextChangedType type, string text, string insertedText)
        {
            if (Text == text) return;
            if (textChange(type, text, insertedText) == true)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The arguments carry the full proposed text. insertedText is null for deletes and undo or
        /// redo. The return value is whatever Handled ends as after routing.
        /// </summary>
        private bool textChange(TextChangedType type, string text, string insertedText)
        {
            ExtendedTextChangedEventArgs eventArgs = new ExtendedTextChangedEventArgs(PreviewTextChangedEvent, type, text, insertedText);
            OnPreviewTextChanged(eventArgs);
            return eventArgs.Handled;
        }

        /// <summary>
        /// Assigning false registers the two default preview handlers, so every instance starts
        /// with size fitting and the regex check active.
        /// </summary>
        public ExtendedTextBox()
        {
            DisableDefaultPreviewTextChanged = false;
            AllowOverflow = false;
            TextOverflowed = TextOverflowedType.NoOverflowed;
        }
        /// <summary>
        /// Runs the two default checks directly with the Assign type instead of routing an event,
        /// and skips font fitting until layout has given the box a size. Whatever the handlers set
        /// in Handled is not acted on here.
        /// </summary>
        public void defaultTextChanged(object sender, EventArgs e)
        {
            ExtendedTextBox element = sender as ExtendedTextBox;
            if (DisableDefaultPreviewTextChanged == false && element != null)
            {
                ExtendedTextChangedEventArgs args = new ExtendedTextChangedEventArgs(PreviewTextChangedEvent, this, TextChangedType.Assign, element.Text, null);
                RegexPreviewTextChanged(this, args);
                if (ActualHeight > 0 && ActualWidth > 0)
                {
                    defaultPreviewTextChanged(this, args);
                }
            }
        }

        /// <summary>
        /// Last proposed text that went through defaultPreviewTextChanged without being vetoed.
        /// Early returns count too, because it is set in the finally block.
        /// </summary>
        private string lastCaluclateString;
        private void defaultPreviewTextChanged(object sender, ExtendedTextChangedEventArgs e)
        {
            string text = e.Text;
            try
            {
                // Identical text was already measured and its font size applied, so the work is
                // skipped.
                if (this.lastCaluclateString == text)
                {
                    return;
                }

                ExtendedTextBox currentTextBox = (ExtendedTextBox)sender;
                ScrollViewer scrollViewer = Template.FindName("PART_ContentHost", currentTextBox) as ScrollViewer;


                // Text longer than MaxLength skips font fitting without setting Handled, so it is
                // not vetoed here and is still cached.
                if (currentTextBox.MaxLength > 0 && e.Text.Length > currentTextBox.MaxLength)
                {
                    return;
                }

                string genText = text;
                // Starting size. MaxFontSize if positive, otherwise the current FontSize.
                double fontSize = currentTextBox.MaxFontSize > 0 ? currentTextBox.MaxFontSize : currentTextBox.FontSize;
                // Empty text returns without changing the font and is cached as the last
                // calculated string.
                if (genText == null || genText == "")
                {
                    return;
                }
                else
                {
                    FormattedText genfxt = null;

                    //We need this logic to check if it will overflow.
                    int resultOfNewline = genText.Length - currentTextBox.Text.Length;

                    // Needs more than two characters, so the last two can be inspected. For
                    // example, "a" followed by a line break qualifies, but a lone line break does
                    // not. A trailing line break is vetoed in single-line mode. Otherwise the
                    // marker is appended so that the trailing empty line or space is measured.
                    if (text.Length > 2)
                    {
                        string checkLatestCharacter = genText.Substring(text.Length - 2);
                        if (checkLatestCharacter != null)
                        {
                            if (checkLatestCharacter.Equals(Environment.NewLine) ||
                                checkLatestCharacter[1].Equals(' '))
                            {
                                if (AcceptsReturn == false && checkLatestCharacter.Equals(Environment.NewLine))
                                {
                                    e.Handled = true;
                                    return;
                                }
                                genText += NEWLINE_CHECK_CHAR;
                            }
                        }
                    }

                    // The copy with the marker is measured at the starting size, without trimming,
                    // using the box's typeface, the current UI culture and the DPI of this
                    // control.
                    genfxt = new FormattedText(
                    genText,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    new Typeface(currentTextBox.FontFamily, currentTextBox.FontStyle, currentTextBox.FontWeight, currentTextBox.FontStretch),
                    fontSize,
                    currentTextBox.Foreground,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip)
                    { Trimming = TextTrimming.None };

                    //MaxWidth is double.PositiveInfinity, Height is Property.
                    double width = double.IsInfinity(scrollViewer.MaxWidth) ?
                                        double.IsInfinity(_avaliableMaxSize.Width)
                                            ? scrollViewer.RenderSize.Width
                                            : _avaliableMaxSize.Width
                                        : scrollViewer.MaxWidth;
                    // The available width is the scroll viewer's MaxWidth if finite, else the
                    // stored constraint width if finite, else the scroll viewer's rendered width.
                    // Padding, border and a fixed allowance are then subtracted. For example, 200
                    // wide with padding 2+2 and border 1+1 gives 200 - 4 - 2 - 9 = 185.
                    double textWidth = width
                                        - scrollViewer.Padding.Left - scrollViewer.Padding.Right
                                        - scrollViewer.BorderThickness.Left - scrollViewer.BorderThickness.Right
                                        - 9; //Microsoft buggy ish 6.0 adding...
                    if (textWidth <= 0)
                    {
                        textWidth += 6;
                    }

                    //MaxHeight is Property
                    double height = double.IsInfinity(currentTextBox.MaxHeight) ?
                                        double.IsInfinity(_avaliableMaxSize.Height)
                                            ? scrollViewer.RenderSize.Height
                                            : _avaliableMaxSize.Height
                                        : (currentTextBox.MaxHeight - (currentTextBox.ActualHeight - scrollViewer.ActualHeight));
                    // When the box has a finite MaxHeight, the part of the box outside the scroll
                    // viewer is removed first. For example, a MaxHeight of 100, an ActualHeight of
                    // 40 and a scroll viewer height of 30 give 90, before padding and border are
                    // subtracted.
                    double textHeight = height
                                    - scrollViewer.Padding.Top - scrollViewer.Padding.Bottom
                                    - scrollViewer.BorderThickness.Top - scrollViewer.BorderThickness.Bottom;
                    if (textHeight < 0)
                    {
                        textHeight += 6;
                    }

                    // A wrap width is set only when wrapping is on. Otherwise the text is measured
                    // as unwrapped lines, and its width is what gets compared.
                    if (currentTextBox.TextWrapping == TextWrapping.Wrap || currentTextBox.TextWrapping == TextWrapping.WrapWithOverflow)
                    {
                        genfxt.MaxTextWidth = textWidth > 0 ? textWidth : 0;
                    }

                    //This is for MaxLines Checking
                    FormattedText singleLineFxt = new FormattedText(
                        "T",
                        CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        new Typeface(currentTextBox.FontFamily, currentTextBox.FontStyle, currentTextBox.FontWeight, currentTextBox.FontStretch),
                        fontSize,
                        currentTextBox.Foreground,
                        VisualTreeHelper.GetDpi(this).PixelsPerDip)
                    { Trimming = TextTrimming.None, MaxTextWidth = genfxt.MaxTextWidth };

                    // The line count is estimated as the rounded height of the text divided by the
                    // rounded height of one line at the same size and wrap width. For example, 64
                    // / 16 is 4 lines, which is vetoed when MaxLines is 3.
                    if (Math.Round(genfxt.Height) / Math.Round(singleLineFxt.Height) > currentTextBox.MaxLines)
                    {
                        e.Handled = true;
                        return;
                    }

                    // For a same-length change the direction is taken from the control's actual
                    // size. If either dimension is larger the value ends as 1, because that check
                    // runs second. If neither is strictly smaller or larger it stays 0, and no
                    // shrinking happens.
                    if (resultOfNewline == 0)
                    {
                        if (genfxt.Height < currentTextBox.ActualHeight
                                  || genfxt.Width < currentTextBox.ActualWidth)
                        {
                            resultOfNewline = -1;
                        }
                        if (genfxt.Height > currentTextBox.ActualHeight
                            || genfxt.Width > currentTextBox.ActualWidth)
                        {
                            resultOfNewline = 1;
                        }
                    }

                    // Shrinks by DeltaFontSize while the text exceeds the area by more than 0.1.
                    // The working size is checked before each step and the loop breaks once it is
                    // below MinFontSize. For example, a start of 20, a minimum of 12 and a delta
                    // of 4 set 16, then 12, then 8, then break. A fit at 12 would instead end with
                    // 12, which is not an overflow.
                    if (resultOfNewline != 0)
                    {
                        while (genfxt.Height > textHeight + 0.1 || genfxt.Width > textWidth + 0.1)
                        {
                            if (fontSize < MinFontSize) break;
                            // The working size itself may go to zero or below, but the measured
                            // text never gets a size of zero or less, because 0.1 is used instead.
                            genfxt.SetFontSize(
                                (fontSize = (fontSize - DeltaFontSize)) > 0 ? fontSize : 0.1);//I can't believe this "if(0.0)" bug!
                        }
                        // Overflow handling. If the overflow comes from an inserted line break, or
                        // the text ends in a line break plus the marker, the font goes back to the
                        // current FontSize. Otherwise it is clamped to MinFontSize, and the
                        // WithBackround state is set only when that differs from the current size.
                        // Without AllowOverflow the text is vetoed and the font is left unchanged.
                        if (fontSize < MinFontSize)
                        {
                            if (e.InsertedText?.ToString() == Environment.NewLine ||
                                 genText.Substring(Math.Max(genText.Length - 3, 0)) == Environment.NewLine + NEWLINE_CHECK_CHAR)
                            {
                                //如果是换行符 ，说明已经overflow了
                                TextOverflowed = TextOverflowedType.OverflowedWithoutBackround;
                                fontSize = currentTextBox.FontSize;
                                Console.WriteLine("No BACK");
                            }
                            else
                            {
                                fontSize = MinFontSize;
                                if (fontSize != currentTextBox.FontSize)
                                {
                                    TextOverflowed = TextOverflowedType.OverflowedWithBackround;
                                    Console.WriteLine("BACK");
                                }
                            }
                            if (AllowOverflow == false)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }

                    // Applied to the sender box, which is normally this control because the event
                    // is raised on it.
                    currentTextBox.FontSize = fontSize;
                }

            }
            finally
            {
                // Only text that was not vetoed is cached, so a vetoed text is measured again if
                // it is proposed again.
                if (e.Handled == false)
                {
                    this.lastCaluclateString = text;
                }
            }
        }

        //If not setted MaxHeight, MaxWidth, You can still get Desired Size by internal RenderSize.
        protected override Size MeasureOverride(Size constraint)
        {
            // Records the constraint, which may be infinite, for defaultPreviewTextChanged to use
            // when no explicit maximum size is set.
            _avaliableMaxSize = constraint;
            return base.MeasureOverride(constraint);
        }
    }
}
