/*
 * Makes copy and select-all work across a group of ExtendedRichTextBox controls as if they were
 * one text. Each box joins the group through AddToAllObject, which also hooks its key presses.
 * selectionOrder holds the boxes in the current selection, in the order they were added.
 * CopySelectedToClipboard joins the selected text of every box from the first selected one to the
 * last.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace CSharpClasses.Controls.Manager
{
   internal class ExtendedRichTextBoxGroupManager
   {
      internal int selectionStartObjectOrder = -1;
      internal bool WasMouseDown;

      internal List<ExtendedRichTextBox> allObject = new List<ExtendedRichTextBox>();
      internal List<ExtendedRichTextBox> selectionOrder = new List<ExtendedRichTextBox>();
      internal ExtendedRichTextBox lastEnteredObject;

      internal int AddToAllObject(ExtendedRichTextBox rtb)
      {
         // The true argument delivers KeyDown to this handler even after the box itself has marked
         // the key as handled.
         rtb.AddHandler(System.Windows.UIElement.KeyDownEvent, new KeyEventHandler(ExtendedRichTextBox_KeyDown), true);
         allObject.Add(rtb);
         // Copying indexes allObject by each box's OrderOnPage, so that value has to match the
         // index returned here.
         return allObject.Count - 1;
      }

      internal void DeselectAll()
      {
         foreach (ExtendedRichTextBox rtb in selectionOrder)
         {
            rtb.Deselect();
         }
         selectionOrder.Clear();
      }

      internal void AddToSelectionOrder(ExtendedRichTextBox rtb)
      {
         selectionOrder.Add(rtb);
      }

      private void ExtendedRichTextBox_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
         {
            CopySelectedToClipboard();
            return;
         }

         if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
         {
            SelectAll();
            e.Handled = true;
            return;
         }

      }

      private void CopySelectedToClipboard()
      {
         string clipp = "";
         if (selectionOrder.Count == 0)
            return;
         // Copy spans the boxes from the first selected one to the last. If the selection ran
         // backwards, say from box 4 to box 2, the bounds swap to 2..4, and the texts of those
         // boxes are joined with nothing between them.
         int start = selectionOrder[0].OrderOnPage;
         int stop;
         if (selectionOrder.Count>0)
           stop = selectionOrder[selectionOrder.Count-1].OrderOnPage;
         else
         {
            stop = start;
         }
         if ((stop-start)<0)
         {
            int tmp = stop;
            stop = start;
            start = tmp;
         }
         for (int i = start; i <= stop; i++)
         {
            clipp += allObject[i].Selection.Text;
         }
         System.Windows.Clipboard.SetText(clipp);
         return;
      }

      private void SelectAll()
      {
         DeselectAll();
         for (int i = 0; i <= allObject.Count-1; i++)
         {
            AddToSelectionOrder(allObject[i]);
            allObject[i].SelectAll();
            allObject[i].Focus();
         }

      }
   }
}
