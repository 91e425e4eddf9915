/*
 * Rich text boxes that can be grouped so that one mouse drag selects text across several of them
 * in page order. Each box built while a group manager is current joins that group and gets an
 * order number. A press clears the group's selection and records the start box. Entering another
 * box with the left button held extends or trims the chain of selected boxes, moves update the end
 * inside a box, and a release resets the drag state.
 */
using CSharpClasses.Controls.Manager;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CSharpClasses.Controls
{
    public class ExtendedRichTextBox : RichTextBox
    {        
        #region  DEPENDENCY PROPRIETIES
        /// <summary>
        /// Shared by all instances; each box built while this is non-null joins that group.
        /// </summary>
        private static ExtendedRichTextBoxGroupManager lastGroupManager = null;
        /// <summary>
        /// Order within the group, used as an index into the group's allObject list; it stays -1
        /// for a box built outside any group.
        /// </summary>
        public static readonly DependencyProperty OrderOnPageProperty = DependencyProperty.Register("OrderOnPage", typeof(int), typeof(ExtendedRichTextBox), new PropertyMetadata(-1));
        private ExtendedRichTextBoxGroupManager groupManager;
        /// <summary>
        /// Anchor and moving end of this box's own part of the selection; doSelection does nothing
        /// while either is null.
        /// </summary>
        private TextPointer tpSelectionStart, tpSelectionEnd;        
        #endregion

        #region PROPRIETIES
        public int OrderOnPage
        {
            get { return (int)GetValue(OrderOnPageProperty); }
            set { SetValue(OrderOnPageProperty, value); }
        }                        
        internal bool WasMouseDown;
        #endregion
        #region CONSTRUCTORS
        /// <summary>
        /// The group is taken once, here, so a later change to the static manager does not move
        /// boxes that already exist.
        /// </summary>
        public ExtendedRichTextBox()
            : base()
        {
            if (lastGroupManager != null)
            {
                groupManager = lastGroupManager;
                OrderOnPage = groupManager.AddToAllObject(this);
            }
            LostFocus += new RoutedEventHandler(ExtendedRichTextBox_LostFocus);
            // Passing true makes these handlers run even after the built-in text handling has
            // marked the mouse event handled.
            AddHandler(ExtendedRichTextBox.MouseLeaveEvent, new MouseEventHandler(ExtendedRichTextBox_MouseLeave), true);
            AddHandler(ExtendedRichTextBox.MouseMoveEvent, new MouseEventHandler(ExtendedRichTextBox_MouseMove), true);
            AddHandler(ExtendedRichTextBox.MouseEnterEvent, new MouseEventHandler(ExtendedRichTextBox_MouseEnter), true);
            AddHandler(ExtendedRichTextBox.PreviewMouseDownEvent, new MouseButtonEventHandler(ExtendedRichTextBox_PreviewMouseDown), true);
            AddHandler(ExtendedRichTextBox.MouseDownEvent, new MouseButtonEventHandler(ExtendedRichTextBox_MouseDown), true);
            AddHandler(ExtendedRichTextBox.MouseUpEvent, new MouseButtonEventHandler(ExtendedRichTextBox_MouseUp), true);
        }
        #endregion
        #region GROUPMANAGER MANAGER                
        public static void CreateNewGroupManager()
        {
            lastGroupManager = new ExtendedRichTextBoxGroupManager();
        }
        public static void StopGroupingObject()
        {
            lastGroupManager = null;
        }
        #endregion
        #region EVENTS HANDLERS                
        private void ExtendedRichTextBox_PreviewMouseDown(object sender, MouseEventArgs e)
        {
            
        }
        private void ExtendedRichTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ExtendedRichTextBox_MouseDown_subFun(sender, e);            
        }
        /// <summary>
        /// Starts a drag. A grouped box flags the manager, clears the group's selection, enters
        /// itself first in the selection order and records its order as the start. Every box then
        /// stores the position under the pointer, snapped to the nearest text, as its anchor.
        /// </summary>
        private void ExtendedRichTextBox_MouseDown_subFun(object sender, MouseEventArgs e)
        {
            if (!(sender is ExtendedRichTextBox))
            {
                return;
            }
            ExtendedRichTextBox erCurrent = (ExtendedRichTextBox)sender;
            if (erCurrent.groupManager != null)
            {
                erCurrent.groupManager.WasMouseDown = true;
                erCurrent.groupManager.DeselectAll();
                erCurrent.groupManager.AddToSelectionOrder(erCurrent);
                erCurrent.groupManager.selectionStartObjectOrder = erCurrent.OrderOnPage;
            }
            else
            {
                erCurrent.WasMouseDown = true;
            }
            tpSelectionStart = erCurrent.GetPositionFromPoint(e.GetPosition(erCurrent), true);            
        }

        private void ExtendedRichTextBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ExtendedRichTextBox))
            {
                return;
            }
            ExtendedRichTextBox erCurrent = (ExtendedRichTextBox)sender;
            if (erCurrent.groupManager != null)
            {
                // Clearing both lets the next entry with the button held start a fresh drag
                // instead of extending this one.
                erCurrent.groupManager.selectionStartObjectOrder = -1;
                erCurrent.groupManager.WasMouseDown = false;
            }
        }
        /// <summary>
        /// Runs when the pointer enters a box with the left button held. If the group saw no press,
        /// the entry itself starts the drag. Otherwise the selection order is trimmed if this box
        /// was passed before, boxes skipped over are filled in, and the box left behind is
        /// stretched toward its start or its end.
        /// </summary>
        private void ExtendedRichTextBox_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!(sender is ExtendedRichTextBox))
            {
                return;
            }
            ExtendedRichTextBox erCurrent = (ExtendedRichTextBox)sender;
            if (erCurrent.groupManager != null && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (!erCurrent.groupManager.WasMouseDown)
                {
                    erCurrent.ExtendedRichTextBox_MouseDown_subFun(sender, e);
                }

                ExtendedRichTextBox sender_ex = (ExtendedRichTextBox)sender;

                // True means the pointer came back to a box already in the selection order, so no
                // gaps are filled and nothing is appended.
                bool wasdeselect = erCurrent.doDeselectAndActualizeState();
                int distance = 0;
                if (!wasdeselect)
                {
                    // Example: the last entered box has order 2 and this one has order 5, so
                    // distance is 3. Box 2 is selected to its end, boxes 3 and 4 are selected
                    // whole and appended, and box 4 becomes the last entered before box 5 is
                    // appended.
                    distance = sender_ex.OrderOnPage - erCurrent.groupManager.lastEnteredObject.OrderOnPage;                    
                    if (distance > 1)
                    {
                        erCurrent.groupManager.lastEnteredObject.tpSelectionEnd = erCurrent.groupManager.lastEnteredObject.Document.ContentEnd;
                        erCurrent.groupManager.lastEnteredObject.doSelection();
                        int firstid = erCurrent.groupManager.lastEnteredObject.OrderOnPage + 1;
                        int lastid = sender_ex.OrderOnPage;
                        ExtendedRichTextBox cr = null;
                        for (int i = firstid; i < lastid; i++)
                        {
                            cr = erCurrent.groupManager.allObject[i];
                            cr.tpSelectionStart = cr.Document.ContentStart;
                            cr.tpSelectionEnd = cr.Document.ContentEnd;
                            cr.doSelection();
                            erCurrent.groupManager.AddToSelectionOrder(cr);
                        }
                        erCurrent.groupManager.lastEnteredObject = cr;
                    }
                    else if (distance < -1)
                    {
                        erCurrent.groupManager.lastEnteredObject.tpSelectionEnd = erCurrent.groupManager.lastEnteredObject.Document.ContentStart;
                        erCurrent.groupManager.lastEnteredObject.doSelection();
                        int firstid = erCurrent.groupManager.lastEnteredObject.OrderOnPage - 1;
                        int lastid = sender_ex.OrderOnPage;
                        ExtendedRichTextBox cr = null;
                        // When moving upward, each skipped box gets its anchor at the end and its
                        // moving end at the start, so it is selected whole but runs backward.
                        for (int i = firstid; i > lastid; i--)
                        {
                            cr = erCurrent.groupManager.allObject[i];
                            cr.tpSelectionStart = cr.Document.ContentEnd;
                            cr.tpSelectionEnd = cr.Document.ContentStart;
                            cr.doSelection();
                            erCurrent.groupManager.AddToSelectionOrder(cr);
                        }
                        erCurrent.groupManager.lastEnteredObject = cr;
                    }
                    erCurrent.groupManager.AddToSelectionOrder(sender_ex);
                }
                
                // Past the start box, this box's selection begins at its document start and the
                // box left behind runs to its end. Before the start box, both directions flip. In
                // the start box itself, the anchor set by the press is kept.
                if (((ExtendedRichTextBox)sender).OrderOnPage > erCurrent.groupManager.selectionStartObjectOrder)
                {                     
                    tpSelectionStart = ((ExtendedRichTextBox)sender).Document.ContentStart;
                    if (erCurrent.groupManager.lastEnteredObject != null && !wasdeselect)
                    {
                        erCurrent.groupManager.lastEnteredObject.tpSelectionEnd = erCurrent.groupManager.lastEnteredObject.Document.ContentEnd;
                        erCurrent.groupManager.lastEnteredObject.doSelection();
                    }
                }
                else if (sender_ex.OrderOnPage < erCurrent.groupManager.selectionStartObjectOrder)
                {                                      
                    tpSelectionStart = ((ExtendedRichTextBox)sender).Document.ContentEnd;
                    if (erCurrent.groupManager.lastEnteredObject != null && !wasdeselect)
                    {
                        erCurrent.groupManager.lastEnteredObject.tpSelectionEnd = erCurrent.groupManager.lastEnteredObject.Document.ContentStart;
                        erCurrent.groupManager.lastEnteredObject.doSelection();
                    }
                }
                if (tpSelectionStart != null)
                {
                    // The end follows the pointer, so the entered box is selected from its edge to
                    // the point where the pointer came in.
                    tpSelectionEnd = erCurrent.GetPositionFromPoint(e.GetPosition(sender_ex), true);
                 
                    sender_ex.doSelection();
                }
            }
        }
        /// <summary>
        /// Applies the stored anchor and end and focuses this box; if either position is missing,
        /// it writes a line to the console and selects nothing.
        /// </summary>
        private void doSelection()
        {
            if (tpSelectionStart == null)
            {
                Console.WriteLine("....................................DO SELECTION  ERROR.     START..................................................");
                return;
            }
            if (tpSelectionEnd == null)
            {
                Console.WriteLine("....................................DO SELECTION  ERROR.     END..................................................");
                return;
            }
            Selection.Select(tpSelectionStart, tpSelectionEnd);
            this.Focus();
        }
        /// <summary>
        /// Clears both stored positions, so doSelection does nothing until new ones are set, and
        /// collapses the visible selection.
        /// </summary>
        public void Deselect()
        {
            tpSelectionStart = null;
            tpSelectionEnd = null;
            Selection.Select(this.Document.ContentStart, this.Document.ContentStart);
            this.Focus(); 
        }
        /// <summary>
        /// Brings the group's selection order in line with a re-entered box. If this box is listed,
        /// every later entry is deselected and removed, the entry before it becomes the last
        /// entered, and true is returned. Otherwise false is returned, after all entries but the
        /// first are deselected and dropped when the order check below matches.
        /// </summary>
        private bool doDeselectAndActualizeState()
        {
            if (this.groupManager!=null)
            {
                bool member = false;
                int index = 0;
                for (; index < this.groupManager.selectionOrder.Count; index++)
			    {
                    if (this.groupManager.selectionOrder[index] == this)
                    {
                        member = true;
                        if (index > 0)
                        {
                            this.groupManager.lastEnteredObject = this.groupManager.selectionOrder[index - 1];
                        }
                        else
                        {
                            this.groupManager.lastEnteredObject = null;
                        }
                        break;
                    }
			    }
                if (member)
                {
                    // Example: the order list holds boxes 1, 2, 3 and 4, and the pointer re-enters
                    // box 2 at index 1. Boxes 4 and 3 are deselected and removed from the end,
                    // leaving 1 and 2, and box 1 becomes the last entered.
                    for (int i = this.groupManager.selectionOrder.Count-1; i > index; i--)
                    {
                        this.groupManager.selectionOrder[i].Deselect();
                        this.groupManager.selectionOrder.RemoveAt(i);
                    }
                }
                else
                {
                    
                    // These are the orders of the first entry, which is the start box, and of the
                    // last entry, whichever of the two is larger.
                    int ordererBigest = this.groupManager.selectionOrder[0].OrderOnPage;
                    int orderedLowest = this.groupManager.selectionOrder[this.groupManager.selectionOrder.Count - 1].OrderOnPage;
                    int ownerOrder = this.OrderOnPage;

                    if ((ordererBigest < orderedLowest && ordererBigest > ownerOrder) || (ordererBigest > orderedLowest && orderedLowest < ownerOrder))
                    {
                        for (int i = this.groupManager.selectionOrder.Count-1; i > 0 ; i--)
                        {
                            this.groupManager.selectionOrder[i].Deselect();
                        }
                        this.groupManager.selectionOrder.RemoveRange(1, this.groupManager.selectionOrder.Count-1);
                        this.groupManager.lastEnteredObject = this.groupManager.selectionOrder[0];
                        member = false;
                    }

                }
                return member;
            }
            return false;
        }
        private void ExtendedRichTextBox_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!(sender is ExtendedRichTextBox))
            {
                return;                
            }
            ExtendedRichTextBox erCurrent = (ExtendedRichTextBox)sender;
            if (erCurrent.groupManager != null)
            {
                // Remembers the box being left, so the next entry can work out how far the pointer
                // jumped and which box to extend.
                erCurrent.groupManager.lastEnteredObject = (ExtendedRichTextBox)sender;
            }
        }

        private int FindIdOfParentChildren(FrameworkElement fe)
        {
            if (fe.Parent is Panel)
            {
                Panel panel = (Panel)fe.Parent;
                for (int i = 0; i < panel.Children.Count; i++)
                {
                    if (panel.Children[i] == fe)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        private void ExtendedRichTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is ExtendedRichTextBox))
            {
                return;
            }
            ExtendedRichTextBox erCurrent = (ExtendedRichTextBox)sender;

            // Mouse capture window
            IInputElement ieResult1 = Mouse.Captured;
            // A mouse capture held by one of these boxes is released on every move, so the pointer
            // can leave a box during a drag and raise mouse enter on the next one.
            if (ieResult1 != null && ieResult1 is ExtendedRichTextBox)
            {
                Mouse.Capture(null);
            }

            // Only a box that holds an anchor follows the pointer; each move recomputes the end
            // and applies the selection again.
            if (tpSelectionStart != null && Mouse.LeftButton == MouseButtonState.Pressed && sender is IInputElement && sender is RichTextBox)
            {
                tpSelectionEnd = erCurrent.GetPositionFromPoint(e.GetPosition(erCurrent), true);
                erCurrent.doSelection();
            }
        }
        private void ExtendedRichTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Marking lost focus as handled keeps it from reaching handlers further along the
            // route that do not listen for handled events.
            e.Handled = true;
        }
        private void ExtendedRichTextBox_EventWatcher(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ExtendedRichTextBox)
            {
                Console.WriteLine(e.OriginalSource + "=>" + e.RoutedEvent + " | " + ((ExtendedRichTextBox)sender).Name);
            }
        }
        #endregion
        public ExtendedRichTextBox(System.Windows.Documents.FlowDocument document)
            : base(document)
        {
        }
    }
}
