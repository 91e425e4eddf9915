/*
 * Intercepts every edit before the text box applies it: typing, Space and Enter, paste, cut,
 * delete, word deletes and, when enabled, undo and redo. For each one it works out the text that
 * would result and raises the tunnelling PreviewTextChanged event with it. If a handler sets
 * Handled, the original input or command event is marked handled, so the edit never happens. The
 * default handlers, attached through DisableDefaultPreviewTextChanged, include a fitting routine.
 * It measures the proposed text with FormattedText and steps FontSize between MinFontSize and
 * MaxFontSize by DeltaFontSize so the text fits the box. If the text cannot fit at the minimum,
 * the routine sets TextOverflowed and rejects the edit unless AllowOverflow is set. The same
 * fitting runs again after each real TextChanged, and when the control first gets a non-zero size.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CSharpClasses.Controls.Events;
using System.Windows.Documents;

namespace CSharpClasses.Controls
{
    public class ExtendedTextBox : DalbeBex.Controls.Primitive.KTextBoxBase
    {
        /// <summary>
        /// Appended to the measured copy of the text when it ends in "\r\n" or a space, so that
        /// trailing line break or space still takes room in the measurement. The fitting code also
        /// checks for it after a newline to recognise text that ended with a line break.
        /// </summary>
        private static string NEWLINE_CHECK_CHAR = "a";

        /// <summary>
        /// Raised on this control by OnPreviewTextChanged. It carries the change type, the full
        /// proposed text and, for inserts and replaces, the inserted text.
        /// </summary>
        public static readonly RoutedEvent PreviewTextChangedEvent = EventManager.RegisterRoutedEvent(
                            "PreviewTextChanged",
                            RoutingStrategy.Tunnel,
                            typeof(CSharpClasses.Controls.Events.ExtendedTextChangedEventHandler),
                            typeof(ExtendedTextBox));

        public event CSharpClasses.Controls.Events.ExtendedTextChangedEventHandler PreviewTextChanged
        {
            add { AddHandler(PreviewTextChangedEvent, value); }
            remove { RemoveHandler(PreviewTextChangedEvent, value); }
        }

        /// <summary>
        /// The default of -1 means "not set". OnInitialized replaces it with the box's initial
        /// FontSize, so by default the font never grows past its starting size.
        /// </summary>
        public static readonly DependencyProperty MaxFontSizeProperty = DependencyProperty.Register(
            "MaxFontSize", typeof(double), typeof(ExtendedTextBox), new PropertyMetadata(-1.0));

        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double MaxFontSize
        {
            get { return (double)GetValue(MaxFontSizeProperty); }
            set { SetValue(MaxFontSizeProperty, value); }
        }

        /// <summary>
        /// Uses the same -1 convention as MaxFontSize. The shrink loop stops once FontSize would go
        /// below this value.
        /// </summary>
        public static readonly DependencyProperty MinFontSizeProperty = DependencyProperty.Register(
            "MinFontSize", typeof(double), typeof(ExtendedTextBox), new PropertyMetadata(-1.0));
        
        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double MinFontSize
        {
            get { return (double)GetValue(MinFontSizeProperty); }
            set { SetValue(MinFontSizeProperty, value); }
        }

        /// <summary>
        /// The step by which the fitting loops shrink or grow the font. With the default of 1.0, a
        /// 12 pt font is tried at 11, 10, 9 and so on.
        /// </summary>
        public static readonly DependencyProperty DeltaFontSizeProperty = DependencyProperty.Register(
            "DeltaFontSize", typeof(double), typeof(ExtendedTextBox), new PropertyMetadata(1.0));

        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double DeltaFontSize
        {
            get { return (double)GetValue(DeltaFontSizeProperty); }
            set { SetValue(DeltaFontSizeProperty, value); }
        }
        
        /// <summary>
        /// Records how the last failed fit ended. Either the font was clamped to MinFontSize, or
        /// the overflow came from a newline and the font was left unchanged.
        /// </summary>
        public enum TextOverflowedType
        {
            NoOverflowed,
            OverflowedWithBackround,
            OverflowedWithoutBackround
        }

        private TextOverflowedType textOverflowed;

        /// <summary>
        /// When true, Undo and Redo commands are also previewed through PreviewTextChanged.
        /// </summary>
        public bool PreviewUndoEnabled { get; set; }

        /// <summary>
        /// When false, an edit whose text cannot fit even at MinFontSize is cancelled by the
        /// fitting handler.
        /// </summary>
        public bool AllowOverflow { get; set; }
        
        public TextOverflowedType TextOverflowed
        {
            get { return textOverflowed; }
            set { textOverflowed = value; }
        }

        private bool _disableDefaultPreviewTextChanged;

        /// <summary>
        /// Turning this on detaches both default preview handlers. Turning it off attaches them
        /// again and lets defaultTextChanged run its checks.
        /// </summary>
        public bool DisableDefaultPreviewTextChanged
        {
            get { return _disableDefaultPreviewTextChanged; }
            set
            {
                _disableDefaultPreviewTextChanged = value;

                if (_disableDefaultPreviewTextChanged)
                {
                    PreviewTextChanged -= RegexPreviewTextChanged;
                    PreviewTextChanged -= defaultPreviewTextChanged;
                }
                else
                {
                    PreviewTextChanged += RegexPreviewTextChanged;
                    PreviewTextChanged += defaultPreviewTextChanged;
                }
            }
        }

        /// <summary>
        /// Both handlers are added with handledEventsToo set to true, so commands and size changes
        /// are seen even after other handlers have marked them handled.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            AddHandler(CommandManager.PreviewExecutedEvent, new ExecutedRoutedEventHandler(previewExecutedEvent), true);

            this.AddHandler(FrameworkElement.SizeChangedEvent, new SizeChangedEventHandler(OnSizeChanged), true);
            
            base.OnInitialized(e);
            
            // This runs after base.OnInitialized, so any FontSize set in markup is already in
            // place and becomes the default bound.
            if (MinFontSize == -1)
                MinFontSize = FontSize;
            
            if (MaxFontSize == -1)
                MaxFontSize = FontSize;
        }
        
        /// <summary>
        /// Catches up on fitting once layout gives the control a real size. Before that,
        /// ActualWidth and ActualHeight are 0 and defaultTextChanged skips the measurement. Only a
        /// change away from a 0 by 0 previous size triggers it, which also covers a box that was
        /// collapsed and is shown again.
        /// </summary>
        protected void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!e.PreviousSize.IsEmpty)
            {
                if (e.PreviousSize.Height == 0 && e.PreviousSize.Width == 0)
                {
                    // The text is already in the box, so the change is reported as SetData. Only
                    // the resulting FontSize matters here; the Handled flag is ignored.
                    var TextArgs = new ExtendedTextChangedEventArgs(PreviewTextChangedEvent, this, DalbeBex.Controls.Primitive.Enums.TextChangedType.SetData, Text, null);
                    defaultPreviewTextChanged(this, TextArgs);
                }
            }
        }

        /// <summary>
        /// Space and Enter are turned into inserted text here, with Enter as "\r\n". If a preview
        /// handler cancels, the key event is marked handled before the base handler sees it.
        /// Read-only boxes raise no preview.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (IsReadOnly)
                return;

            if (e.Key == Key.Space)
                textInput(e, " ");
            else if (e.Key == Key.Enter)
                textInput(e, "\r\n");

            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (IsReadOnly)
                return;

            textInput(e, e.Text);
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// A virtual hook, so a subclass can see or replace the raising of every preview.
        /// </summary>
        protected virtual void OnPreviewTextChanged(ExtendedTextChangedEventArgs e)
        {
            this.RaiseEvent(e);
        }

        /// <summary>
        /// Previews editing commands before the text box executes them. Cut, Delete and Paste are
        /// checked first, then Undo and Redo if enabled. The backspace and delete commands are
        /// checked in a separate if chain below.
        /// </summary>
        private void previewExecutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Delete)
            {
                var selectionStart = SelectionStart;
                var selectionLength = SelectionLength;

                if (selectionLength > 0)
                    textDelete(e, selectionStart, selectionLength);
            }
            else if (e.Command == ApplicationCommands.Paste)
            {
                // The clipboard is read as a string. Anything without text data gives null and is
                // left alone.
                var pasteText = Clipboard.GetDataObject().GetData(typeof(string)) as string;
                if (pasteText != null)
                    textInput(e, pasteText);
            }
            else if (PreviewUndoEnabled)
            {
                if (e.Command == ApplicationCommands.Undo)
                {
                    // To learn the text an undo would produce, it runs Undo, reads Text, and runs
                    // Redo to restore the box. If the preview is not cancelled, the real Undo
                    // command then runs.
                    if (!Undo())
                        return;

                    var text = Text;
                    Redo();
                    
                    textChange(e, DalbeBex.Controls.Primitive.Enums.TextChangedType.Undo, text);
                }
                else if (e.Command == ApplicationCommands.Redo)
                {
                    // The mirror of the undo case: it redoes to read the result, then undoes to
                    // restore the box.
                    if (!Redo())
                        return;

                    var text = Text;
                    Undo();

                    textChange(e, DalbeBex.Controls.Primitive.Enums.TextChangedType.Redo, text);
                }
            }

            if (e.Command == EditingCommands.Backspace)
            {
                var selectionStart = SelectionStart;
                var selectionLength = SelectionLength;

                // With a selection, the selection is removed. Otherwise the character before the
                // caret is removed. For example, a caret at 3 removes the range (2, 1). At
                // position 0 with no selection, nothing is previewed.
                if (selectionLength > 0 || selectionStart > 0)
                {
                    if (selectionLength > 0)
                        textDelete(e, selectionStart, selectionLength);
                    else
                        textDelete(e, selectionStart - 1, 1);
                }
            }
            else if (e.Command == EditingCommands.Delete)
            {
                var selectionStart = SelectionStart;
                var selectionLength = SelectionLength;

                // With no selection, the character after the caret is removed. At the end of the
                // text there is nothing to delete.
                if (selectionLength > 0 || selectionStart < Text.Length)
                {
                    if (selectionLength > 0)
                        textDelete(e, selectionStart, selectionLength);
                    else
                        textDelete(e, selectionStart, 1);
                }
            }
            else if (e.Command == EditingCommands.DeleteNextWord)
            {
                // Works out the range the text box would delete: first the rest of the current
                // word, then the whitespace after it. For "ab cd" with the caret at 0, end reaches
                // 3 and "ab " is removed. The selection is ignored.
                string text = Text;
                int length = text.Length;
                int start = CaretIndex;
                int end = start;
                while (end < length && !Char.IsWhiteSpace(text[end]))
                {
                    end++;
                }

                while (end < length && Char.IsWhiteSpace(text[end]))
                {
                    end++;
                }

                if (end > start)
                    textDelete(e, start, end - start);
            }
            else if (e.Command == EditingCommands.DeletePreviousWord)
            {
                // First skips whitespace to the left, then the word before it. For "ab cd " with
                // the caret at 6, start moves to 5 and then to 3, so "cd " is removed.
                string text = Text;
                int length = text.Length;
                int end = CaretIndex;
                int start = end;
                while (start > 0 && Char.IsWhiteSpace(text[start - 1]))
                {
                    start--;
                }

                while (start > 0 && !Char.IsWhiteSpace(text[start - 1]))
                {
                    start--;
                }

                if (end > start)
                    textDelete(e, start, end - start);
            }
        }

        /// <summary>
        /// Typed or pasted text replaces the selection if there is one. Otherwise it is inserted at
        /// the caret.
        /// </summary>
        private void textInput(RoutedEventArgs e, string text)
        {
            var selectionStart = SelectionStart;
            var selectionLength = SelectionLength;

            if (selectionLength > 0)
                textReplace(e, selectionStart, selectionLength, text);
            else
                textInsert(e, selectionStart, text);
        }

        private void textDelete(RoutedEventArgs e, int startIndex, int count)
        {
            // A range that runs past the end of the text produces no preview at all.
            if (Text.Length >= startIndex + count)
                textChange(e, DalbeBex.Controls.Primitive.Enums.TextChangedType.Delete, Text.Remove(startIndex, count));
        }

        private void textInsert(RoutedEventArgs e, int startIndex, string text)
        {
            // An index at or beyond the end is clamped to Text.Length, so Text.Insert cannot
            // throw. Both branches give Text.Length, since that is 0 for empty text.
            if (Text.Length <= startIndex)
            {
                if (Text.Length > 0)
                    startIndex = Text.Length;
                else
                    startIndex = 0;
            }

            textChange(e, DalbeBex.Controls.Primitive.Enums.TextChangedType.Insert, Text.Insert(startIndex, text), text);
        }

        private void textReplace(RoutedEventArgs e, int startIndex, int count, string text)
        {
            // Builds the result by removing the selected range and then inserting the new text at
            // the same index.
            textChange(e, DalbeBex.Controls.Primitive.Enums.TextChangedType.Replace, Text.Remove(startIndex, count).Insert(startIndex, text), text);
        }

        private void textChange(RoutedEventArgs e,
                                DalbeBex.Controls.Primitive.Enums.TextChangedType type,
                                string text, string insertedText = null)
        {
            // An edit that leaves the text unchanged raises no preview. The computed text is used
            // only for the preview. When nobody cancels, the text box performs the edit itself.
            if (Text == text)
                return;
            
            // A cancelled preview marks the original key, text-input or command event handled,
            // which stops the text box's own edit.
            if (textChange(type, text, insertedText))
                e.Handled = true;
        }

        private bool textChange(DalbeBex.Controls.Primitive.Enums.TextChangedType type,
                                string text,
                                string insertedText = null)
        {
            // This constructor sets no source, and RaiseEvent then sets this control as the
            // source. The fitting handler relies on that when it casts sender to TextBox.
            var textArgs = new ExtendedTextChangedEventArgs(PreviewTextChangedEvent, type, text, insertedText);
            
            OnPreviewTextChanged(textArgs);

            return textArgs.Handled;
        }

        /// <summary>
        /// The last text the fitting routine accepted. It lets the TextChanged that follows a
        /// previewed edit skip measuring the same text again.
        /// </summary>
        private string lastCaluclateString;

        /// <summary>
        /// Handles PreviewTextChanged, fitting FontSize to the proposed text. Text longer than
        /// MaxLength, and empty text, leave the size unchanged.
        /// </summary>
        private void defaultPreviewTextChanged(object sender, CSharpClasses.Controls.Events.ExtendedTextChangedEventArgs e)
        {
            try
            {
                if (lastCaluclateString == e.Text)
                    return;

                var tb = ((TextBox)sender);

                if (tb.MaxLength > 0 && e.Text.Length > tb.MaxLength)
                    return;

                string text = e.Text;
                double fontSize = tb.FontSize;

                if (text == null || text == "")
                    return;

                FormattedText formattedText = null;

                // A positive delta means the text is growing and may need a smaller font. A
                // negative delta means it is shrinking and the font may grow.
                var textDelta = text.Length - tb.Text.Length;
                // Holds the last two characters, but only for text longer than two characters.
                var _tmp = e.Text.Length <= 2 ? null : text.Substring(e.Text.Length - 2);

                if (_tmp != null)
                    if (_tmp.Equals("\r\n") || _tmp[1].Equals(' '))
                        text += NEWLINE_CHECK_CHAR;

                formattedText = new FormattedText(text,
                                                    CultureInfo.CurrentUICulture,
                                                    FlowDirection.LeftToRight,
                                                    new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                                                    fontSize,
                                                    tb.Foreground) { Trimming = TextTrimming.None };

                double actualSize;

                // The available width is MaxWidth when set, otherwise the current width. Padding,
                // border and a further 5 px margin are subtracted. If the result is not positive,
                // the margin is given back.
                if (double.IsInfinity(tb.MaxWidth))
                    actualSize = tb.ActualWidth;
                else
                    actualSize = tb.MaxWidth;

                double maxTextWidth = actualSize - tb.Padding.Left - tb.Padding.Right - tb.BorderThickness.Left - tb.BorderThickness.Right - 5;

                if (maxTextWidth <= 0)
                    maxTextWidth += 5;

                if (double.IsInfinity(tb.MaxHeight))
                    actualSize = tb.ActualHeight;
                else
                    actualSize = tb.MaxHeight;

                // The height is worked out the same way, without the 5 px margin. A negative
                // result is raised by 5.
                double maxTextHeight = actualSize - tb.Padding.Top - tb.Padding.Bottom - tb.BorderThickness.Top - tb.BorderThickness.Bottom;

                if (maxTextHeight < 0)
                    maxTextHeight += 5;

                // With wrapping on, the width is capped, so long text adds lines and the height
                // grows rather than the width.
                if (tb.TextWrapping == TextWrapping.Wrap || tb.TextWrapping == TextWrapping.WrapWithOverflow)
                    formattedText.MaxTextWidth = maxTextWidth > 0 ? maxTextWidth : 0;

                // With equal lengths, such as a same-length replace or a SetData of the current
                // text, the direction comes from comparing the measured text with the box. The
                // second check wins, so text taller or wider than the box counts as growing.
                if (textDelta == 0)
                {
                    if (formattedText.Height < tb.ActualHeight || formattedText.Width < tb.ActualWidth)
                        textDelta = -1;
                    if (formattedText.Height > tb.ActualHeight || formattedText.Width > tb.ActualWidth)
                        textDelta = +1;
                }

                if (textDelta > 0)
                {
                    // For example, at 12 pt with a step of 1 and a minimum of 10, the loop tries
                    // 11, 10 and then 9. It stops at 9 because that is below the minimum, which
                    // leads to the overflow branch. If 10 fits, the loop ends at 10 instead. The
                    // size is never set below 0.1.
                    while (formattedText.Height > maxTextHeight || formattedText.Width > maxTextWidth)
                    {
                        if (fontSize < MinFontSize)
                            break;

                        formattedText.SetFontSize((fontSize -= DeltaFontSize) > 0 ? fontSize : 0.1);
                    }

                    if (fontSize < MinFontSize)
                    {
                        // Overflow caused by a newline, whether inserted or at the end of the
                        // text, keeps the current font size. Any other overflow clamps to
                        // MinFontSize, and marks TextOverflowed only if that actually changes the
                        // size.
                        if (e.InsertedText?.ToString() == Environment.NewLine || (text.Length >= 3 && text.Substring(text.Length - 3) == Environment.NewLine + NEWLINE_CHECK_CHAR))
                        {
                            this.TextOverflowed = TextOverflowedType.OverflowedWithoutBackround;
                            fontSize = tb.FontSize;
                            Console.WriteLine("No BACK");
                        }
                        else
                        {
                            fontSize = MinFontSize;
                            if (fontSize != tb.FontSize)
                            {
                                this.TextOverflowed = TextOverflowedType.OverflowedWithBackround;
                                Console.WriteLine("BACK");
                            }
                        }

                        // Cancels the edit that caused the overflow. For SetData calls the text is
                        // already applied, so this only stops the text from being cached.
                        if (!AllowOverflow)
                            e.Handled = true;
                    }
                }
                else if (textDelta < 0)
                {
                    // Grows one step at a time while the text is shorter than the available
                    // height, never past MaxFontSize. If a step makes the text taller than the
                    // height less 1 px, or wider than the width, the step is taken back. For
                    // example, from 10 with a maximum of 12, it tries 11 and 12, then stops
                    // because 13 would exceed the maximum.
                    while (formattedText.Height < maxTextHeight)
                    {
                        if (fontSize + DeltaFontSize > MaxFontSize)
                            break;

                        formattedText.SetFontSize(fontSize += DeltaFontSize);

                        if (formattedText.Height > maxTextHeight - 1 || formattedText.Width > maxTextWidth)
                        {
                            fontSize -= DeltaFontSize;
                            break;
                        }
                    }
                }

                tb.FontSize = fontSize;
            }
            finally
            {
                // Only accepted text is cached, so rejected text is measured again the next time
                // it is proposed.
                if (!e.Handled)
                    lastCaluclateString = e.Text;
            }
        }
        
        public ExtendedTextBox()
            : base()
        {
            // Setting DisableDefaultPreviewTextChanged to false attaches the default preview
            // handlers.
            this.TextChanged += new TextChangedEventHandler(defaultTextChanged);
            this.DisableDefaultPreviewTextChanged = false;
            this.AllowOverflow = false;
            this.TextOverflowed = TextOverflowedType.NoOverflowed;
        }

        /// <summary>
        /// Runs after the text has really changed, including Text set in code, which bypasses the
        /// preview path. It runs the regex check and then the fitting, both as SetData. Fitting is
        /// skipped until the control has a size; OnSizeChanged covers that case.
        /// </summary>
        public void defaultTextChanged(object sender, EventArgs e)
        {
            ExtendedTextBox tbSender = sender as ExtendedTextBox;
            if (!DisableDefaultPreviewTextChanged && tbSender != null)
            {
                var textArgs = new ExtendedTextChangedEventArgs(PreviewTextChangedEvent, this, DalbeBex.Controls.Primitive.Enums.TextChangedType.SetData, tbSender.Text, null);
                RegexPreviewTextChanged(this, textArgs);
                if (ActualHeight > 0 && ActualWidth > 0)
                    defaultPreviewTextChanged(this, textArgs);
            }
        }
    }
}
