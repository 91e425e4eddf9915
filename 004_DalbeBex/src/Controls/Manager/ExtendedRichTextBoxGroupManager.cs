/*
 * Lets a selection span several ExtendedRichTextBox controls, so one shortcut can act on all of
 * them. Each registered box gets a key handler: Ctrl+C copies the selected text of every box
 * between the first and last selected ones, and Ctrl+A selects all boxes. selectionOrder records
 * boxes in the order they joined the selection. Copying uses each box's OrderOnPage as an index
 * into allObject, so OrderOnPage has to match the index that AddToAllObject returned for that box.
 */
using DalbeBex.Controls.Events;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalbeBex.Controls.Manager
{
    class ExtendedRichTextBoxGroupManager
    {
        internal bool WasMouseDown = false;
         internal ExtendedRichTextBox lastEnteredObject = null;

        internal int selectionStartObjectOrder = -1;

        internal List<ExtendedRichTextBox> allObject = new List<ExtendedRichTextBox>();

        internal List<ExtendedRichTextBox> selectionOrder = new List<ExtendedRichTextBox>();

        internal int AddToAllObject(ExtendedRichTextBox rtb)
        {
            // handledEventsToo lets the shortcuts reach the manager even after the box itself
            // marked the key press handled.
            rtb.AddHandler(ExtendedRichTextBox.KeyDownEvent, new KeyEventHandler(this.ExtendedRichTextBox_KeyDown), handledEventsToo: true);
            allObject.Add(rtb);
            return allObject.Count - 1;
        }

        internal void DeselectAll()
        {

            foreach (var p in selectionOrder)
            {
                p.Deselect();
            }
            selectionOrder.Clear();
        }

        internal void AddToSelectionOrder(ExtendedRichTextBox rtb)
        {
            selectionOrder.Add(rtb);
        }

        private void ExtendedRichTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers is compared with ==, so Ctrl+Shift+C or Ctrl+Alt+A do not match. Ctrl+C
            // leaves Handled unchanged, while Ctrl+A sets it.
            if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                CopySelectedToClipboard();
            }
            else if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                SelectAll();
                e.Handled = true;
            }
        }

        private void CopySelectedToClipboard()
        {
            string txt = "";

            if (selectionOrder.Count == 0) return;

            // Start and end come from the first and last boxes added to the selection and are
            // swapped for a backward selection. For example, first 5 and last 2 copy boxes 2
            // through 5.
            int start = selectionOrder[0].OrderOnPage;
            int end;
            if (selectionOrder.Count > 0) end = selectionOrder[selectionOrder.Count - 1].OrderOnPage;
            else end = start;
            if ((end - start) < 0)
            {
                int temp = end;
                end = start;
                start = temp;
            }

            for (int i = start; i <= end; i++)
            {
                txt += allObject[i].Selection.Text;
            }


            Clipboard.SetText(txt);
        }

        private void SelectAll()
        {
            // Clearing first keeps selectionOrder from holding duplicates when Ctrl+A is pressed
            // again.
            DeselectAll();
            for (int i = 0; i <= (allObject.Count - 1); i++)
            {
                AddToSelectionOrder(allObject[i]);
                allObject[i].SelectAll();
                allObject[i].Focus();
            }
        }

    }
}
