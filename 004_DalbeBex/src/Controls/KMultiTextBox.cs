/*
 * Shows one long text across a chain of text boxes. A main KMultiTextBox owns the AllMyText
 * dependency property and a list of child boxes, and each box keeps only as much text as fits its
 * visible height. Setting AllMyText empties the children and gives the whole text to the main box.
 * A text change or resize then runs RefreshView, which measures the fit with FormattedText, keeps
 * that prefix and moves the overflow into the following box (creating one when needed) or pulls
 * text back from later boxes; CreateMultiText then joins all boxes back into AllMyText. Chain-wide
 * state (the children list, the height limits, the cross-box selection list) lives on the main
 * control and is reached through MainControl, while GetBesideTextBox gives the chain order. Key,
 * mouse and Copy handlers move the caret, delete, select and copy across box boundaries, and the
 * AnalysingText and AllMyTextChange flags keep these updates from triggering each other.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Documents;
using DalbeBex.Controls.Visual.TreeHelper;

namespace DalbeBex.Controls
{
    /// <summary>
    /// XAML content placed between the element's tags is assigned to AllMyText, so it goes through
    /// the same split as a bound value.
    /// </summary>
    [ContentProperty("AllMyText")]
    public class KMultiTextBox : TextBox, INotifyPropertyChanged
    {
        /// <summary>
        /// Read only on the main control; it stays true while KMultiTextBox_LostKeyboard refocuses
        /// the chain's boxes, so the LostKeyboard and LostFocus handlers raised by those Focus
        /// calls return at once.
        /// </summary>
        private bool lostFocusState = false;
        /// <summary>
        /// Filled only on the main control, by RefreshView when overflow needs a further box; list
        /// order is the chain order after the main control, as GetBesideTextBox reads it.
        /// </summary>
        private List<KMultiTextBox> _childrenElements = new List<KMultiTextBox>();
        /// <summary>
        /// Jeżeli jest to dziecko w dziecku (wcięcie) to odnośnik do rodzica.
        /// </summary>
        private KMultiTextBox _mainControlRef;
        /// <summary>
        /// True on a child whose share of the text began with a newline that SetMultiText stripped
        /// from Text; CreateMultiText, Copy, RemoveSelectedText and GetTextFromNextTextBox put that
        /// newline back in front when they rebuild text.
        /// </summary>
        private bool HasFirstEnter = false;
        /// <summary>
        /// While true, TextChanged and RefreshView ignore this box, so text assigned during a split
        /// does not start another split of the same box.
        /// </summary>
        private bool AnalysingText = false;
        /// <summary>
        /// Set on the main control while CreateMultiText writes AllMyText or OnFirstPropertyChanged
        /// pushes AllMyText into Text; each checks it, so the other's change does not echo back.
        /// </summary>
        private bool AllMyTextChange = false;
        /// <summary>
        /// Inside RefreshView it holds the text taken from the following box; RefreshView sets it
        /// back to null before each return that follows the gathering, so the next call gathers
        /// afresh.
        /// </summary>
        private string TextToCut = null;
        public static readonly DependencyProperty AllMyTextProperty;
        /// <summary>
        /// NaN means no limit; FindEndTextVisibleInArea then measures against the content area's
        /// own height.
        /// </summary>
        private double _controlAvaliableHeight = Double.NaN;
        /// <summary>
        /// Wysokość dostępna dla HostContent z Template (PART_ContentHost).
        /// </summary>
        public double ControlAvaliableHeight
        {
            // Children read the main control's field, so the whole chain shares one limit.
            get { return MainControl._controlAvaliableHeight; }
            set
            {
                if (this._controlAvaliableHeight == value)
                    return;
                // Stored on the main control and followed by a re-split from the main control, so
                // all boxes are refilled against the new height.
                MainControl._controlAvaliableHeight = value;
                RaisePropertyChanged("ControlAvaliableHeight");
                RefreshView(MainControl);
            }
        }
        private double _controlsMaxHeight = Double.NaN;
        /// <summary>
        /// Bezwzględna wysokość nie powinna być przekroczona dla HostContent z Template (PART_ContentHost).
        /// </summary>
        public double ControlsMaxHeight
        {
            // Shared like ControlAvaliableHeight; when both are set, FindEndTextVisibleInArea uses
            // the smaller of the two limits.
            get { return MainControl._controlsMaxHeight; }
            set
            {
                if (this._controlsMaxHeight == value)
                    return;
                MainControl._controlsMaxHeight = value;
                RaisePropertyChanged("ControlsMaxHeight");
                RefreshView(MainControl);
            }
        }
        /// <summary>
        /// Returns a new list, so callers can enumerate it while RefreshView adds or removes boxes;
        /// only the main control's list ever gets entries, so on a child the result is empty.
        /// </summary>
        public List<FrameworkElement> GetChildrenCollection()
        {
            return _childrenElements.ToList<FrameworkElement>();
        }
        /// <summary>
        /// Raised on the main control, with null arguments, at the end of a RefreshView that moved
        /// overflow into a next box, if boxes were added or removed since the last raise; removals
        /// flagged on other paths are reported by a later such call. The control places new child
        /// boxes nowhere itself, so handlers take the list from GetChildrenCollection.
        /// </summary>
        public event EventHandler ChildrenCollectionChanged;
        /// <summary>
        /// Pending flag set on the main control by every add to or removal from the children list,
        /// and cleared when ChildrenCollectionChanged is raised.
        /// </summary>
        bool _childrenElementsChanged = false;
        /// <summary>
        /// Writes this instance's fields without the equality check or PropertyChanged of the
        /// property setters, then re-splits once; the getters read the main control's fields, so
        /// the values take effect when this is called on the main control.
        /// </summary>
        public void SetControlHeight(double avaHeight, double maxHeight) {
            _controlAvaliableHeight = avaHeight;
            _controlsMaxHeight = maxHeight;
            RefreshView(MainControl);
        }
        static KMultiTextBox()
        {
            // Makes WPF look up a theme style keyed by this type; its template must hold a
            // ScrollViewer named PART_ContentHost, or FindEndTextVisibleInArea returns 0 and no
            // text is split.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(KMultiTextBox),
                new FrameworkPropertyMetadata(typeof(KMultiTextBox)));
            // AllMyText defaults to an empty string, binds two-way by default, is journaled,
            // cannot be animated and by default updates its binding source on LostFocus;
            // OnFirstPropertyChanged handles each change.
            AllMyTextProperty = DependencyProperty.Register("AllMyText", typeof(string), typeof(KMultiTextBox),
    new FrameworkPropertyMetadata(
        "",                             //default value
        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
            FrameworkPropertyMetadataOptions.Journal,
        new PropertyChangedCallback(OnFirstPropertyChanged),
        null,                               //no coercion callback
        true,
        UpdateSourceTrigger.LostFocus));
        }
        /// <summary>
        /// Text, key, focus and mouse handlers are attached in Loaded and removed in Unloaded, so a
        /// box out of the visual tree does not react to them; SizeChanged, the selection-list
        /// handler and the command handler stay for the object's lifetime.
        /// </summary>
        public KMultiTextBox()
        {
            this.Loaded += KMultiTextBox_Loaded;
            this.Unloaded += KMultiTextBox_Unloaded;

            this.SizeChanged += KmultiNext_SizeChanged;
            SelectedTextBoxObject.CollectionChanged += SelectedTextBoxObject_CollectionChanged;
            // The preview handler sees command execution before TextBox does, which lets
            // textBox_PreviewExecuted replace Copy with a chain-wide version.
            CommandManager.AddPreviewExecutedHandler(this, textBox_PreviewExecuted);
        }
        private void KMultiTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            this.TextChanged -= KMultiTextBox_TextChanged;
            this.PreviewKeyDown -= KMultiTextBox_PreviewKeyDown;
            this.LostFocus -= KMultiTextBox_LostFocus;
            this.GotFocus -= KMultiTextBox_GotFocus;
            this.LostKeyboardFocus -= KMultiTextBox_LostKeyboard;

            // RemoveHandler matches delegates by target and method, so these new delegate
            // instances remove the ones added in Loaded.
            this.RemoveHandler(TextBox.MouseMoveEvent, new MouseEventHandler(KMultiTextBox_MouseMove));
            this.RemoveHandler(TextBox.MouseDownEvent, new MouseButtonEventHandler(KMultiTextBox_MouseDown));
            this.RemoveHandler(TextBox.MouseUpEvent, new MouseButtonEventHandler(KMultiTextBox_MouseUp));
        }
        private void KMultiTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.TextChanged += KMultiTextBox_TextChanged;
            this.PreviewKeyDown += KMultiTextBox_PreviewKeyDown;
            this.LostFocus += KMultiTextBox_LostFocus;
            this.GotFocus += KMultiTextBox_GotFocus;
            this.LostKeyboardFocus += KMultiTextBox_LostKeyboard;

            // Registered with handledEventsToo set, so these run even when TextBox's own mouse
            // handling has already marked the event handled.
            this.AddHandler(TextBox.MouseMoveEvent, new MouseEventHandler(KMultiTextBox_MouseMove), true);
            this.AddHandler(TextBox.MouseDownEvent, new MouseButtonEventHandler(this.KMultiTextBox_MouseDown), true);
            this.AddHandler(TextBox.MouseUpEvent, new MouseButtonEventHandler(this.KMultiTextBox_MouseUp), true);

            KMultiTextBox multi = sender as KMultiTextBox;
            // The template is applied by now, so the first split can find PART_ContentHost and
            // measure.
            RefreshView(multi);
        }
        /// <summary>
        /// When keyboard focus moves to an element outside the chain, every box of the chain is
        /// focused in turn, starting from the main control. The intended target is then focused and
        /// the event is marked handled. Focus moving between boxes of the same chain is left alone.
        /// lostFocusState on the main control makes the nested focus events raised by this sweep
        /// return early, including LostFocus.
        /// </summary>
        private void KMultiTextBox_LostKeyboard(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (MainControl.lostFocusState || e.NewFocus == null)
                return;
            KMultiTextBox cur = MainControl;
            while (cur != null)
            {
                if (e.NewFocus == cur)
                {
                    return;
                }
                cur = cur.GetBesideTextBox(true);
            }
            MainControl.lostFocusState = true;

            cur = MainControl;
            while (cur != null)
            {
                cur.Focus();
                cur = cur.GetBesideTextBox(true);
            }
            e.NewFocus.Focus();
            e.Handled = true;

            MainControl.lostFocusState = false;
        }
        /// <summary>
        /// Releasing the button clears the anchor used by single-box drag selection in
        /// KSelectedText.
        /// </summary>
        private void KMultiTextBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StartPossition = -1;
        }
        private void KMultiTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clear raises Reset, whose handler zeroes the selection length of every box in the
            // chain.
            MainControl.SelectedTextBoxObject.Clear();
            KMultiTextBox multiCur = sender as KMultiTextBox;
            // Snapping to text puts the caret at the character nearest the click, even when the
            // point lies past the end of a line.
            multiCur.CaretIndex = multiCur.GetCharacterIndexFromPoint(e.GetPosition(multiCur), true);
        }
        /// <summary>
        /// While the left button is down, each move extends the selection to the character under
        /// the pointer, crossing into other boxes through KSelectedText when needed.
        /// </summary>
        private void KMultiTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            KMultiTextBox multiCur = sender as KMultiTextBox;
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                return;
            KSelectedText(multiCur, multiCur.GetCharacterIndexFromPoint(e.GetPosition(multiCur), true));
            // Releasing mouse capture lets the box under the pointer, rather than the one pressed,
            // receive the next MouseMove, so dragging onto another box continues the selection
            // there.
            Mouse.Capture(null);
        }
        private void KMultiTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (MainControl.lostFocusState)
                return;
            KMultiTextBox multiCur = sender as KMultiTextBox;

            // The caret brush is saved and made transparent so an unfocused box shows no caret;
            // GotFocus puts the saved brush back.
            multiCur._CaretActiveBrush = multiCur.CaretBrush;
            multiCur.CaretBrush = Brushes.Transparent;
            if ((Mouse.LeftButton == MouseButtonState.Pressed && multiCur.SelectedText.Length > 0)
                || MainControl.SelectedTextBoxObject != null)
            {
                e.Handled = true;
            }
        }
        private Brush _CaretActiveBrush;
        /// <summary>
        /// Restores the brush saved by LostFocus; before any LostFocus the saved brush is null.
        /// </summary>
        private void KMultiTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as KMultiTextBox).CaretBrush = (sender as KMultiTextBox)._CaretActiveBrush;
        }
        /// <summary>
        /// Czy to jest pierwszy element.
        /// </summary>
        public bool IsParent
        {
            // True only on the main control, which has no _mainControlRef.
            get
            {
                return _mainControlRef == null;
            }
        }
        /// <summary>
        /// Zwraca ten główny element. Inne zwrócą swój główny.
        /// </summary>
        private KMultiTextBox MainControl
        {
            // Returns _mainControlRef when set, otherwise this instance; all chain-wide state is
            // read and written through it.
            get
            {
                if (_mainControlRef != null)
                    return _mainControlRef;
                return this;
            }
        }
        /// <summary>
        /// Walks the chain in the order main control, child 0, child 1 and so on. With children [A,
        /// B], next from the main control gives A, from A gives B and from B null; previous from B
        /// gives A, from A the main control, and from the main control null. A child's place is
        /// found with IndexOf in the main control's list.
        /// </summary>
        private KMultiTextBox GetBesideTextBox(bool next)
        {
            if (next)
            {
                if (_mainControlRef == null)
                {
                    if (_childrenElements.Count > 0)
                        return _childrenElements[0];
                }
                else
                {
                    KMultiTextBox main = _mainControlRef;
                    int myIndex = main._childrenElements.IndexOf(this) + 1;
                    if (myIndex < main._childrenElements.Count)
                        return main._childrenElements[myIndex];
                }
            }
            else
            {
                if (_mainControlRef != null)
                {
                    KMultiTextBox main = _mainControlRef;
                    int myIndex = main._childrenElements.IndexOf(this) - 1;
                    if (myIndex >= 0)
                        return main._childrenElements[myIndex];
                    else
                        return main;
                }
            }
            return null;
        }
        /// <summary>
        /// Replaces Copy with a version that gathers SelectedText from every box of the sender's
        /// chain, starting at the main control, so a selection spread over several boxes is copied
        /// as one string; other commands pass through to TextBox.
        /// </summary>
        private void textBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            KMultiTextBox multiCur = sender as KMultiTextBox;
            if (e.Command == ApplicationCommands.Copy)
            {
                string endString = "";
                multiCur = multiCur._mainControlRef ?? multiCur;
                while (multiCur != null)
                {
                    // A box whose hidden leading newline lies inside the selection (the selection
                    // starts at 0) gets that newline back in front of its text.
                    if (multiCur.SelectionStart == 0 && multiCur.HasFirstEnter)
                    {
                        endString += Environment.NewLine;
                    }
                    endString += multiCur.SelectedText;
                    multiCur = multiCur.GetBesideTextBox(true);
                }
                Clipboard.SetText(endString);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Handles keys that must act across box boundaries and marks them handled; other keys go
        /// on to TextBox, after a cross-box selection has been removed for keys that change text.
        /// </summary>
        private void KMultiTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            KMultiTextBox cur = null;
            KMultiTextBox multiCur = sender as KMultiTextBox;
            if (multiCur == null)
                return;
            switch (e.Key)
            {
                case Key.A:
                    // Only Ctrl on its own selects the whole chain; with other modifiers as well,
                    // the key goes to TextBox.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        SelectAllText();
                        e.Handled = true;
                        return;
                    }
                    break;
                case Key.Back:
                    // A selection in this box is removed through RemoveSelectedText, which works
                    // over every selected box and puts the removed text on the clipboard.
                    if (multiCur.SelectedText.Length > 0)
                    {
                        RemoveSelectedText();
                        e.Handled = true;
                        break;
                    }
                    // Backspace inside the box is left to TextBox; only at the start of the box
                    // does it join with the previous box.
                    if (multiCur.CaretIndex != 0)
                        break;
#region backspace //Kiedy usuwamy znaki z cofaniem.
                    
                        cur = multiCur.GetBesideTextBox(false);
                        if (cur == null)
                            break;
                        int curTextLength = cur.Text.Length;
                        // If this box's text began with a hidden newline, that newline is the
                        // character to delete, so only the flag is cleared.
                        if (multiCur.HasFirstEnter)
                        {
                            multiCur.HasFirstEnter = false;
                        }
                        else if (cur.Text.Length - Environment.NewLine.Length > 0)
                        {
                            // Otherwise the previous box loses its last character, or its whole
                            // trailing Environment.NewLine, which can be more than one character.
                            if (cur.Text.Substring(cur.Text.Length - Environment.NewLine.Length) == Environment.NewLine)
                            {
                                cur.Text = cur.Text.Substring(0, cur.Text.Length - Environment.NewLine.Length);
                            }
                            else
                            {
                                cur.Text = cur.Text.Substring(0, cur.Text.Length - 1);
                            }
                        }
                        multiCur.Cut();
                        // Re-splitting from the previous box pulls this box's text back into it to
                        // fill the freed room and rebuilds AllMyText; the caret then goes where
                        // the previous box's text ended before the deletion.
                        cur.KMultiTextBox_TextChanged(cur, null);
                        cur.Focus();
                        cur.CaretIndex = curTextLength;
                        e.Handled = true;
#endregion
                    break;
                case Key.Delete:
#region delete
                    
                        if (multiCur.SelectionLength > 0)
                        {
                            // A cross-box selection is removed as with Backspace, so TextBox
                            // deletes no further character.
                            if (MainControl.SelectedTextBoxObject.Count > 0)
                            {
                                RemoveSelectedText();
                                e.Handled = true;
                            }
                            // A selection that lies within one box is deleted by TextBox itself.
                            break;
                        }
                        multiCur.Cut();
                        // Delete inside the box is left to TextBox; only at the end of the box
                        // does it take the first character of the next box.
                        if (multiCur.CaretIndex != multiCur.Text.Length)
                            break;
                        cur = multiCur.GetBesideTextBox(true);
                        if (cur == null)
                            break;
                        // A hidden leading newline in the next box is the character to delete, so
                        // clearing the flag removes it.
                        if (cur.HasFirstEnter)
                        {
                            cur.HasFirstEnter = false;
                        }
                        else if (cur.Text.Length > 0)
                        {
                            // The next box is marked busy, so its own TextChanged does not
                            // re-split while its first character or leading newline is removed.
                            cur.AnalysingText = true;
                            if (cur.Text.Length > Environment.NewLine.Length && cur.Text.Substring(0, Environment.NewLine.Length) == Environment.NewLine)
                            {
                                cur.Text = cur.Text.Substring(Environment.NewLine.Length);
                            }
                            else
                            {
                                cur.Text = cur.Text.Substring(1);
                            }
                            cur.AnalysingText = false;
                        }
                        // Re-splitting from this box pulls the next box's remaining text up to
                        // fill the room and rebuilds AllMyText.
                        multiCur.KMultiTextBox_TextChanged(multiCur, null);
                        e.Handled = true;
#endregion
                    break;
                case Key.Left:
#region left
                    
                        // At the start of the box, Left moves to the end of the previous box.
                        if (multiCur.CaretIndex != 0)
                            break;
                        cur = multiCur.GetBesideTextBox(false);
                        if (cur == null)
                            break;
                        cur.Focus();
                        cur.CaretIndex = cur.Text.Length;
                        e.Handled = true;
#endregion
                    break;
                case Key.Right:
#region Right
                    
                        // Because the selection length is counted, Right at the end of a selection
                        // that reaches the end of the box also crosses into the next box.
                        if (multiCur.CaretIndex + multiCur.SelectionLength != multiCur.Text.Length)
                            break;
                        cur = multiCur.GetBesideTextBox(true);
                        if (cur == null)
                            break;
                        cur.Focus();
                        cur.CaretIndex = 0;
                        e.Handled = true;
#endregion
                    break;
                case Key.Up:
#region Up
                    
                        // End of the selection; a trailing newline inside the selection is not
                        // counted, so a selection ending just after a line break still counts as
                        // ending on that line.
                        int PosEnd = multiCur.SelectionStart + multiCur.SelectedText.Length;
                        if (multiCur.SelectedText.Length > Environment.NewLine.Length
                            && multiCur.SelectedText.Substring(multiCur.SelectedText.Length - Environment.NewLine.Length) == Environment.NewLine)
                        {
                            PosEnd -= Environment.NewLine.Length;
                        }
                        // Up leaves this box only when both the caret and the selection end are on
                        // the first line; the key is then handled even when there is no previous
                        // box.
                        if (multiCur.GetLineIndexFromCharacterIndex(multiCur.CaretIndex) == 0
                            && multiCur.GetLineIndexFromCharacterIndex(PosEnd) == 0)
                        {
                            e.Handled = true;
                            cur = multiCur.GetBesideTextBox(false);
                            if (cur == null)
                                break;
                            // The target is the same column in the previous box's last visible
                            // line: with 30 characters of text, a last line of 10 and caret index
                            // 4, it gives max(30 - 10 + 4, 10) = 24, the fifth character of that
                            // line.
                            int PosCaret = Math.Max(cur.Text.Length
                                - cur.GetLineLength(cur.GetLastVisibleLineIndex())
                                + multiCur.CaretIndex,

                                cur.GetLineLength(cur.GetLastVisibleLineIndex()));

                            // Shift extends a cross-box selection, first anchoring it at this
                            // box's caret if none exists yet.
                            if (Keyboard.Modifiers == ModifierKeys.Shift)
                            {
                                if (MainControl.SelectedTextBoxObject.Count == 0)
                                {
                                    KSelectedText(multiCur, multiCur.CaretIndex);
                                }
                                KSelectedText(cur, PosCaret);
                            }
                            else
                            {
                                cur.CaretIndex = PosCaret;
                                cur.Focus();
                            }
                        }
                        else
                        {
                            // Up stays in this box and TextBox moves the caret; Shift starts a
                            // cross-box selection anchored here unless one already exists, while
                            // plain Up drops any cross-box selection.
                            if (Keyboard.Modifiers == ModifierKeys.Shift)
                            {
                                if (MainControl.SelectedTextBoxObject.Count > 0)
                                    break;
                                int CaretLine = multiCur.GetLineIndexFromCharacterIndex(multiCur.CaretIndex);
                                int startPosition = multiCur.GetIndexOfFirstCharacterInLine(CaretLine);
                                KSelectedText(multiCur, multiCur.CaretIndex);
                            }
                            else
                            {
                                if (MainControl.SelectedTextBoxObject.Count > 0)
                                {
                                    MainControl.SelectedTextBoxObject.Clear();
                                }
                            }
                        }
#endregion
                    break;
                case Key.Down:
#region Down
                    
                        // Down leaves this box when the caret or the selection end is on its last
                        // visible line.
                        if (multiCur.GetLineIndexFromCharacterIndex(multiCur.CaretIndex) == multiCur.GetLastVisibleLineIndex()
                            || multiCur.GetLineIndexFromCharacterIndex(multiCur.SelectionStart + multiCur.SelectionLength) == multiCur.GetLastVisibleLineIndex())
                        {
                            cur = multiCur.GetBesideTextBox(true);
                            if (cur != null)
                            {
                                e.Handled = true;
                                // Length of the next box's first line without its line break,
                                // which is the furthest the caret may go there.
                                int FirstLineLength = cur.GetLineLength(cur.GetFirstVisibleLineIndex());
                                string firstLine = cur.GetLineText(cur.GetFirstVisibleLineIndex());
                                if (firstLine != null
                                    && firstLine.Length > Environment.NewLine.Length
                                    && firstLine.Substring(firstLine.Length - Environment.NewLine.Length) == Environment.NewLine)
                                {
                                    FirstLineLength -= Environment.NewLine.Length;
                                }
                                // Column on the last line, clamped to the range 0 to
                                // FirstLineLength. With 30 characters, a last line of 10 and caret
                                // 27, the column is 27 - 30 + 10 = 7; if the next box's first line
                                // is hello plus a line break, it is cut to 5.
                                int PosCaret = Math.Max(
                                    Math.Min(multiCur.CaretIndex - multiCur.Text.Length
                                        + multiCur.GetLineLength(multiCur.GetLastVisibleLineIndex()), FirstLineLength),
                                    0);

                                cur.CaretIndex = PosCaret;

                                if (Keyboard.Modifiers == ModifierKeys.Shift)
                                {
                                    if (MainControl.SelectedTextBoxObject.Count == 0)
                                    {
                                        KSelectedText(multiCur, multiCur.CaretIndex);
                                    }
                                    KSelectedText(cur, PosCaret);
                                }
                                else
                                {
                                    cur.Focus();
                                }
                            }
                        }
#endregion
                    break;
            }
            // While a cross-box selection is active, any key not handled above that is not a
            // navigation, modifier, Tab, Escape, CapsLock or system key first removes the selected
            // text of every box; RemoveSelectedText also puts that text on the clipboard.
            if (MainControl.SelectedTextBoxObject.Count > 0
                && !e.Handled
                && e.Key != Key.Escape
                && e.Key != Key.Tab
                && e.Key != Key.CapsLock
                && e.Key != Key.LeftShift
                && e.Key != Key.LeftCtrl
                && e.Key != Key.LWin
                && e.Key != Key.LeftAlt
                && e.Key != Key.RightAlt
                && e.Key != Key.RightCtrl
                && e.Key != Key.RightShift
                && e.Key != Key.Left
                && e.Key != Key.Up
                && e.Key != Key.Down
                && e.Key != Key.Right
                && e.Key != Key.System
                )
            {
                RemoveSelectedText();
            }
        }
        /// <summary>
        /// Sums the lengths of all lines before the line that holds CaretIndex, giving the index
        /// where that line starts; with lines of 10 and 8 characters before it, the result is 18.
        /// </summary>
        private int GetIndexOfFirstCharacterInLine(int line)
        {
            int lineStart = GetLineIndexFromCharacterIndex(CaretIndex);
            int startPosition = 0;
            for (int i = 0; i < lineStart; i++)
            {
                startPosition += GetLineLength(i);
            }
            return startPosition;
        }
        /// <summary>
        /// Raised by the ControlAvaliableHeight, ControlsMaxHeight and AllMyText setters; a binding
        /// that writes AllMyText sets the dependency property directly and reaches
        /// OnFirstPropertyChanged without this notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Przed zmianą używaj update za spacją
        /// TextBox.Focus() and TextBox.CaretIndex = this.Text.Length;
        /// </summary>
        public string AllMyText
        {
            get
            {
                return (string)GetValue(AllMyTextProperty);
            }
            set
            {
                // The ordinal comparison skips the write and the notification when the text is
                // unchanged.
                if (String.Equals(AllMyText, value, StringComparison.Ordinal))
                    return;
                SetValue(AllMyTextProperty, value);
                RaisePropertyChanged("AllMyText");
            }
        }
        /// <summary>
        /// Pushes a new AllMyText into the boxes. It empties every child and clears its hidden
        /// newline, then gives the whole text to the main control's Text, whose TextChanged (when
        /// loaded) splits it again. The emptied children are dropped by RefreshView's pruning. The
        /// push is skipped when the change came from CreateMultiText or happens during a split.
        /// </summary>
        private static void OnFirstPropertyChanged(
    DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            KMultiTextBox multi = (KMultiTextBox)sender;
            // Only the main control holds the whole text, so a child rejects it with an exception.
            if (multi._mainControlRef != null)
                throw new Exception("Nie można przypisać wartości tekstu do dziecka.");
            if (multi.AnalysingText == false && multi.AllMyTextChange == false)
            {
                multi.AllMyTextChange = true;
                foreach (var item in multi._childrenElements)
                {
                    // The child's own AnalysingText value is saved and restored, so a split
                    // already running on it is not ended here.
                    bool AnalysingText = item.AnalysingText;
                    item.AnalysingText = true;
                    item.Text = "";
                    item.HasFirstEnter = false;
                    item.AnalysingText = AnalysingText;
                }
                // AllMyTextChange is still set while Text changes, so CreateMultiText, run from
                // TextChanged, does not write the value back.
                multi.Text = multi.AllMyText;
                multi.AllMyTextChange = false;
            }
        }
        /// <summary>
        /// Assigns a share of the text to a box. On a child, a leading newline is taken off and
        /// kept in HasFirstEnter, so with a \r\n line break, \r\nabc shows as abc with the flag
        /// set. The main control keeps any leading newline in Text. A null text or box changes
        /// nothing.
        /// </summary>
        private void SetMultiText(KMultiTextBox multi, string text)
        {
            if (text == null || multi == null)
                return;
            if (multi._mainControlRef != null
                 && text.Length >= Environment.NewLine.Length
                 && text.Substring(0, Environment.NewLine.Length) == Environment.NewLine)
            {
                text = text.Substring(Environment.NewLine.Length);
                multi.HasFirstEnter = true;
            }
            else
            {
                multi.HasFirstEnter = false;
            }
            multi.Text = text;
        }
        private void KMultiTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text set while the box is busy is part of a split and must not start another.
            if (AnalysingText == true)
                return;
            KMultiTextBox multiNext = (KMultiTextBox)sender;
            // Re-splits from the changed box, then rebuilds AllMyText from all boxes; the
            // Backspace and Delete handling also call this method directly with null arguments.
            RefreshView(multiNext);
            CreateMultiText();
        }
        /// <summary>
        /// Re-flows the chain from one box. It joins the box's text with the next box's text, asks
        /// FindEndTextVisibleInArea how much fits, keeps that prefix and hands the rest to the next
        /// box, creating one when none exists. If everything fits, the text of all later boxes
        /// moves into the next box and the method calls itself again to keep filling. The caret
        /// index is kept, or moves to the start of the next box when its text moved there.
        /// </summary>
        private void RefreshView(KMultiTextBox multi)
        {
            int StartRefresh = multi.CaretIndex;
            if (multi.AnalysingText)
                return;
            // Children with no text and no hidden newline are dropped; the loop walks backwards so
            // RemoveAt does not shift indexes still to be visited.
            for (int i = MainControl._childrenElements.Count - 1; i >= 0; i--)
            {
                if (MainControl._childrenElements[i].Text.Length == 0 && MainControl._childrenElements[i].HasFirstEnter == false)
                {
                    MainControl._childrenElements.RemoveAt(i);
                    MainControl._childrenElementsChanged = true;
                }
            }
            string textCurBegin;
            // The joined text is this box's text with its hidden newline, followed by the next
            // box's text, whose hidden newline moves into the string.
            if (String.IsNullOrEmpty(TextToCut))
            {
                TextToCut = multi.GetTextFromNextTextBox();
                textCurBegin = (multi.HasFirstEnter ? Environment.NewLine : "") + multi.Text;
                textCurBegin += TextToCut;
            }
            else
            {
                textCurBegin = TextToCut;
            }

            int textCurBeginNewLineLength;
            if (TextToCut.Length > Environment.NewLine.Length && TextToCut.Substring(0, Environment.NewLine.Length) == Environment.NewLine)
            {
                textCurBeginNewLineLength = textCurBegin.Length - TextToCut.Length + Environment.NewLine.Length;
            }
            else
            {
                textCurBeginNewLineLength = textCurBegin.Length - TextToCut.Length;
            }

            // Measuring starts at the box's current length and grows or shrinks word by word; a
            // result of 0 (no template, or nothing measurable) ends the call with no text moved.
            int lengthT = FindEndTextVisibleInArea(multi, textCurBegin, multi.Text.Length);
            if (lengthT == 0)
            {
                TextToCut = null;
                return;
            }
            multi.AnalysingText = true;
            // The busy flag keeps the box's own TextChanged from starting a nested split while its
            // share is assigned.
            SetMultiText(multi, textCurBegin.Substring(0, lengthT));
            multi.AnalysingText = false;
            string othersText = textCurBegin.Substring(lengthT);
            // Everything fits in this box, which has taken in the next box's text as well. The
            // next box therefore receives the text of all boxes after it, which
            // GetTextFromNextedTextBox empties, and the split repeats from this box. With nothing
            // left after it, every box after this one is removed from the list.
            if (othersText == "")
            {
                multi.CaretIndex = StartRefresh;
                TextToCut = null;
                KMultiTextBox multiRest = multi.GetBesideTextBox(true);
                string restText = GetTextFromNextedTextBox(multiRest);
                if (restText != "")
                {
                    multiRest.AnalysingText = true;
                    SetMultiText(multiRest, restText);
                    multiRest.AnalysingText = false;
                    RefreshView(multi);
                    return;
                }
                multi.ClearNextTextBox();
                return;
            }
            // Overflow remains. It goes to the next box, or to a new child that shares this
            // chain's main control, style and template and is appended to the main control's list.
            KMultiTextBox multiNext = multi.GetBesideTextBox(true);
            if (multiNext == null)
            {
                multiNext = new KMultiTextBox();
                multiNext._mainControlRef = _mainControlRef ?? this;
                multiNext.Style = multi.Style;
                multiNext.Template = multi.Template;
                multiNext.SizeChanged += KmultiNext_SizeChanged;
                MainControl._childrenElements.Add(multiNext);
                MainControl._childrenElementsChanged = true;

            }

            if (lengthT > textCurBeginNewLineLength)
            {
                multiNext.AnalysingText = true;
                multiNext.Text = multiNext.Text.Substring(Math.Min(lengthT - textCurBeginNewLineLength + othersText.Length, multiNext.Text.Length));
                multiNext.AnalysingText = false;
            }

            // The next box is not marked busy here, so if it is loaded, its TextChanged splits it
            // in turn and the overflow cascades down the chain.
            SetMultiText(multiNext, othersText);

            // A caret that stood beyond the part kept here has moved with its text, so focus goes
            // to the start of the next box; for example, typing at the end of a full box continues
            // in the next one.
            if (StartRefresh > multi.Text.Length)
            {
                multiNext.Focus();
                multiNext.CaretIndex = 0;
            }
            else
            {
                multi.CaretIndex = StartRefresh;
            }
            TextToCut = null;
            if (MainControl._childrenElementsChanged)
            {
                MainControl._childrenElementsChanged = false;
                MainControl.ChildrenCollectionChanged?.Invoke(MainControl, null);
            }
        }
        /// <summary>
        /// A box that changes size has a different visible area, so its text is split again.
        /// </summary>
        private void KmultiNext_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            KMultiTextBox multi = sender as KMultiTextBox;
            RefreshView(multi);
        }
        /// <summary>
        /// Joins every box's text, starting at the main control, putting back each hidden leading
        /// newline, and stores the result in AllMyText: a main control holding abc and a child
        /// holding def with HasFirstEnter give abc, a line break, then def. It returns at once
        /// while AllMyText is being pushed into the boxes, and keeps AllMyTextChange set meanwhile
        /// so OnFirstPropertyChanged leaves the boxes alone.
        /// </summary>
        private void CreateMultiText()
        {
            KMultiTextBox KMainControl = MainControl;
            if (KMainControl.AllMyTextChange)
                return;
            KMultiTextBox multi = MainControl;
            string resultText = "";
            MainControl.AllMyTextChange = true;
            while (multi != null)
            {
                multi.AnalysingText = true;
                if (multi.HasFirstEnter)
                    resultText += Environment.NewLine;
                resultText += multi.Text;
                multi.AnalysingText = false;
                multi = multi.GetBesideTextBox(true);
            }
            MainControl.AllMyText = resultText;
            MainControl.AllMyTextChange = false;
        }
        /// <summary>
        /// Returns the next box's text with its hidden newline in front and clears that box's flag,
        /// because the newline now travels in the returned string and SetMultiText decides the flag
        /// anew when text is next assigned; the box's Text is left as it is.
        /// </summary>
        private string GetTextFromNextTextBox()
        {
            string othertextCut = "";
            KMultiTextBox multiNext = GetBesideTextBox(true);
            if (multiNext != null)
            {
                if (multiNext.HasFirstEnter)
                {
                    othertextCut += Environment.NewLine;
                    multiNext.HasFirstEnter = false;
                }
                othertextCut += multiNext.Text;
            }
            return othertextCut;
        }
        /// <summary>
        /// Removes from the main control's list every box after this one; called on the main
        /// control, it removes all children. Only the list changes, and the boxes' text is not
        /// touched.
        /// </summary>
        private void ClearNextTextBox()
        {
            KMultiTextBox multiNext;
            while ((multiNext = GetBesideTextBox(true)) != null)
            {
                MainControl._childrenElements.Remove(multiNext);
                MainControl._childrenElementsChanged = true;
            }
        }
        /// <summary>
        /// Collects, with hidden newlines, the text of every box after the given one, emptying each
        /// box under its busy flag; the given box itself is not read, and null gives an empty
        /// string.
        /// </summary>
        private string GetTextFromNextedTextBox(KMultiTextBox multi)
        {
            string othertextCut = "";
            while (multi != null)
            {
                multi = multi.GetBesideTextBox(true);
                if (multi != null)
                {
                    multi.AnalysingText = true;
                    if (multi.HasFirstEnter)
                    {
                        othertextCut += Environment.NewLine;
                    }
                    othertextCut += multi.Text;
                    multi.Text = "";
                    multi.HasFirstEnter = false;
                    multi.AnalysingText = false;
                }
            }
            return othertextCut;
        }
        /// <summary>
        /// Returns how many leading characters of text fit the visible height of multi's content
        /// host, wrapped at its width. With PositionStart above 0, it grows to each next whitespace
        /// until the text is too tall; it then shrinks back to the last whitespace until the text
        /// fits. For aa bb cc with PositionStart 2, it tries 5 and then 8, and if all eight
        /// characters are too tall it returns 5, keeping aa bb.
        /// </summary>
        private int FindEndTextVisibleInArea(KMultiTextBox multi, string text, int PositionStart = -1)
        {
            ScrollViewer? scroll = KVisualTreeHelper.FindChild<ScrollViewer>(multi, "PART_ContentHost");

            if (scroll == null || !(scroll.Content is FrameworkElement))
            {
                return 0;
            }
            FrameworkElement content = scroll.Content as FrameworkElement;
            double contentHeight = content.ActualHeight;
            //Sprawdzanie maxymalnej wysokości.
            if (!Double.IsNaN(ControlAvaliableHeight) && !Double.IsInfinity(ControlAvaliableHeight))
            {
                if (ControlAvaliableHeight <= 0)
                    throw new Exception("ControlAvaliableHeight nie może być liczbą ujemną i zerem!");
                // The limits cover the whole control, so the chrome around the content (the main
                // control's height minus the content height) is taken off: an available 200 with a
                // 120-high control around 100 of content leaves 180.
                contentHeight = ControlAvaliableHeight - (MainControl.ActualHeight - content.ActualHeight);
            }
            if (!Double.IsNaN(ControlsMaxHeight) && !Double.IsInfinity(ControlsMaxHeight))
            {
                if (ControlsMaxHeight <= 0)
                    throw new Exception("ControlsMaxHeight nie może być liczbą ujemną i zerem!");
                contentHeight = Math.Min(ControlsMaxHeight - (MainControl.ActualHeight - content.ActualHeight), contentHeight);
            }
            int i;
            // Without a positive start, measuring begins at the whole text and can only shrink.
            if (PositionStart > 0)
            {
                i = Math.Min(PositionStart, text.Length); ;
            }
            else
            {
                i = text.Length;
            }

            bool work = true;
            // Each pass measures the prefix with SingForCheckEndLineInText appended, so a prefix
            // ending in a line break is measured together with the line after it.
            do
            {
                // Create the initial formatted text string.
                FormattedText formattedText = new FormattedText(
                    text.Substring(0, i) + SingForCheckEndLineInText,
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    new Typeface(multi.FontFamily, multi.FontStyle, multi.FontWeight, multi.FontStretch),
                    multi.FontSize,
                    multi.Foreground,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip)
                {
                    MaxTextWidth = content.ActualWidth,
                };

                // Still fits while growing: move to the next whitespace after i, or to the end of
                // the text when none is left; once i is already at the end, growing stops.
                if (formattedText.Height <= contentHeight && PositionStart > 0 && work)
                {
                    int number;
                    for (number = i + 1; number < text.Length; number++)
                    {
                        if (Char.IsWhiteSpace(text[number]))
                        {
                            i = number;
                            break;
                        }
                        if (number == text.Length)
                            work = false;
                    }
                    if (number == text.Length)
                        i = number;
                    if (number > text.Length)
                        work = false;
                }
                else if (formattedText.Height > contentHeight)
                {
                    // Too tall: growing ends for good, and i moves back to the last whitespace
                    // before the sentinel. For a \r\n break found at its \n, i moves to the \r so
                    // the whole break goes to the overflow. With no whitespace left, the loop
                    // stops at the current length.
                    if (PositionStart > 0)
                    {
                        PositionStart = -1;
                    }
                    for (int number = formattedText.Text.Length - 1; number >= 0; number--)
                    {
                        if (Char.IsWhiteSpace(formattedText.Text[number]))
                        {
                            i = number;
                            if (i > Environment.NewLine.Length && formattedText.Text.Substring(i - Environment.NewLine.Length + 1, Environment.NewLine.Length) == Environment.NewLine)
                            {
                                i = i - (Environment.NewLine.Length - 1);
                                break;
                            }
                            break;
                        }
                        if (number == 0)
                            work = false;
                    }
                }
                else
                {
                    work = false;
                }
            } while (work);
            return Math.Min(Math.Max(i, 0), text.Length);
        }
        /// <summary>
        /// Boxes of the current cross-box selection, in the order the selection reached them, with
        /// the anchor box first; every selection method uses the main control's collection, though
        /// each box subscribes to its own.
        /// </summary>
        ObservableCollection<KMultiTextBox> SelectedTextBoxObject = new ObservableCollection<KMultiTextBox>();
        /// <summary>
        /// Removing boxes from the selection zeroes their selection length; Clear raises Reset,
        /// which carries no removed items, so the whole chain is zeroed instead. Adds need no
        /// handling here, because KSelectedText sets the selections itself.
        /// </summary>
        private void SelectedTextBoxObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (KMultiTextBox k in e.OldItems)
                        {
                            // Null entries, which SelectAllText adds, are skipped.
                            if (k != null)
                            {
                                k.SelectionLength = 0;
                                k.InvalidateVisual();
                            }
                        }
                    }
                    return;
                case NotifyCollectionChangedAction.Reset:
                    KMultiTextBox reset = MainControl;
                    while (reset != null)
                    {
                        reset.SelectionLength = 0;
                        reset = reset.GetBesideTextBox(true);
                    }
                    return;
            }
        }
        /// <summary>
        /// Znaczniki start i koniec zaznaczania.
        /// </summary>
        int StartPossition = -1;
        /// <param name="multiCur">aktualne pole zaznaczania</param>
        private void KSelectedText(KMultiTextBox multiCur, int position)
        {
            ObservableCollection<KMultiTextBox> textBoxs = MainControl.SelectedTextBoxObject;
            if (textBoxs.Count == 0)
            {
                textBoxs.Add(multiCur);
                multiCur.StartPossition = multiCur.CaretIndex;
            }
            int indexOfCurrent = textBoxs.IndexOf(multiCur);
            if (indexOfCurrent >= 0 && indexOfCurrent < textBoxs.Count)
            {
                for (int i = textBoxs.Count - 1; i > indexOfCurrent; i--)
                {
                    textBoxs.RemoveAt(i);
                }
            }
            if (textBoxs.Count == 0)
                return;
            KMultiTextBox nextParent = textBoxs[textBoxs.Count - 1];
            bool next = true;
            // Direction comes from the boxes' places in the children list; the main control's
            // IndexOf is -1, so it counts as coming before every child.
            if (nextParent != multiCur)
            {
                int nextIndex = MainControl._childrenElements.IndexOf(nextParent);
                int curIndex = MainControl._childrenElements.IndexOf(multiCur);
                next = (nextIndex < curIndex) ? true : false;
            }
            if (indexOfCurrent < 0)
            {
#region search missing object
                
                    KMultiTextBox fmulti = nextParent;
                    if (next)
                    {
                        EditingCommands.SelectToDocumentEnd.Execute(null, fmulti);
                    }
                    else
                    {
                        EditingCommands.SelectToDocumentStart.Execute(null, fmulti);
                    }

                    while (true)
                    {
                        if (next)
                        {
                            fmulti = fmulti.GetBesideTextBox(true);
                        }
                        else
                        {
                            fmulti = fmulti.GetBesideTextBox(false);
                        }
                        if (fmulti == null)
                            break;
                        textBoxs.Add(fmulti);
                        if (fmulti == multiCur)
                            break;
                    }
#endregion
            }
            // Every box strictly between the anchor box and the current box is selected in full.
            for (int i = 1; i < textBoxs.Count - 1; i++)
            {
                textBoxs[i].Focus();
                textBoxs[i].SelectionStart = 0;
                textBoxs[i].SelectionLength = textBoxs[i].Text.Length;
            }

            if (multiCur.IsFocused == false)
            {
                multiCur.Focus();
            }
            // Across boxes, a forward selection covers the current box from 0 to position. A
            // backward one starts at the box's end and is extended one character at a time with
            // the editing commands, as many times as position lies from SelectionStart.
            if (textBoxs.Count > 1)
            {
                if (nextParent == multiCur)
                {
                    // If the current box was already the last listed, direction is taken from
                    // whether the second listed box follows the first in the chain.
                    next = (textBoxs[0].GetBesideTextBox(true) == textBoxs[1]) ? true : false;
                }
                if (next)
                {
                    multiCur.CaretIndex = 0;
                    multiCur.SelectionStart = 0;
                    multiCur.SelectionLength = position;
                }
                else
                {
                    if (multiCur.SelectedText == "")
                    {
                        multiCur.CaretIndex = multiCur.Text.Length;
                        multiCur.SelectionStart = multiCur.CaretIndex;
                    }

                    if (position < multiCur.SelectionStart)
                    {
                        for (int i = position; i < multiCur.SelectionStart; i++)
                        {
                            EditingCommands.SelectLeftByCharacter.Execute(null, multiCur);
                        }
                    }
                    else
                    {
                        for (int i = multiCur.SelectionStart; i < position; i++)
                        {
                            EditingCommands.SelectRightByCharacter.Execute(null, multiCur);
                        }
                    }
                }

            }
            else
            {
                //poprawne kierunki zaznaczania
                multiCur.SelectionStart = Math.Max(Math.Min(position, Math.Max(multiCur.StartPossition, 0)), 0);
                // Within one box, the selection spans the anchor and position in either order:
                // anchor 7 with position 3 gives start 3 and length 4, and position 10 gives start
                // 7 and length 3.
                multiCur.SelectionLength = Math.Max(
                    position - multiCur.StartPossition,
                    multiCur.StartPossition - position);

            }
        }
        /// <summary>
        /// Selects every box in full, starting at the main control, and lists each box in the
        /// selection collection; the final GetBesideTextBox result, null, is added to it as well.
        /// </summary>
        private void SelectAllText()
        {
            KMultiTextBox multi = this.MainControl;
            MainControl.SelectedTextBoxObject.Clear();
            MainControl.SelectedTextBoxObject.Add(multi);
            while (multi != null)
            {
                multi.Focus();
                multi.Select(0, multi.Text.Length);
                multi = multi.GetBesideTextBox(true);
                MainControl.SelectedTextBoxObject.Add(multi);
            }
        }
        /// <summary>
        /// Deletes the selection of every box, starting at the main control, and puts all removed
        /// text on the clipboard as one string. Each Cut runs with the box marked busy, so nothing
        /// re-splits until one RefreshView from the first listed box closes the gap. The final
        /// SetText replaces what the separate Cuts put on the clipboard. Nothing happens when no
        /// cross-box selection is listed.
        /// </summary>
        private void RemoveSelectedText()
        {
            if (MainControl.SelectedTextBoxObject.Count == 0)
                return;
            KMultiTextBox multi = MainControl;
            string end = "";
            while (multi != null)
            {
                if (multi.SelectedText.Length > 0)
                {
                    // A box with a hidden leading newline adds it to the removed text; the flag is
                    // cleared when the selection starts at 0.
                    if (multi.HasFirstEnter)
                    {
                        end += Environment.NewLine;
                        if (multi.SelectionStart == 0)
                        {
                            multi.HasFirstEnter = false;
                        }
                    }
                    end += multi.SelectedText;
                    multi.AnalysingText = true;
                    multi.Cut();
                    multi.AnalysingText = false;
                    multi.SelectionLength = 0;
                }
                multi = multi.GetBesideTextBox(true);
            }
            MainControl.SelectedTextBoxObject[0].Focus();
            RefreshView(MainControl.SelectedTextBoxObject[0]);
            Clipboard.SetText(end);
            MainControl.SelectedTextBoxObject.Clear();
        }
        /// <summary>
        /// Appended to each prefix measured in FindEndTextVisibleInArea, where the backward
        /// whitespace search starts on it; it never becomes part of any box's text.
        /// </summary>
        private static readonly string SingForCheckEndLineInText = "E";
    }
}
