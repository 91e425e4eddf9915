/*
 * Gives the spell-checked TextBoxes under a parent element a shared context menu with suggestions,
 * an add-to-dictionary action, and cut, copy and paste. SetParent picks the element, and
 * RefreshSpellingControl must then be called to find its TextBoxes, attach the menu and force a
 * re-check. The menu is rebuilt each time it opens, from the spelling error at the caret. The add
 * action appends the word to a file in the user's spelling folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Documents;
using System.IO;
using CSharpClasses.Common;

namespace CSharpClasses.SpellChecker
{
   public class SpellChecker
   {
      /// <summary>
      /// One menu instance is shared by every attached TextBox and is cleared and refilled each
      /// time it opens.
      /// </summary>
      private ContextMenu spellCheckContextMenu;

      private string userDictFile;
      private IEnumerable<TextBox> textBoxList;
      private UIElement parent;

      public SpellChecker()
      {
         spellCheckContextMenu = new ContextMenu();
         parent = null;
      }

      public void SetParent(UIElement parent)
      {
         // Before the parent changes, the menu and handler are removed from the boxes found last
         // time, but only where the menu is still this one.
         if ((this.parent != null) && (textBoxList != null))
            foreach (TextBox txb in textBoxList)
               if (txb.SpellCheck.IsEnabled && (txb.ContextMenu == spellCheckContextMenu))
               {
                  txb.ContextMenu = null;
                  txb.ContextMenuOpening -= new ContextMenuEventHandler(ContextMenuOpening);
               }
         this.parent = parent;
      }

      public void RefreshSpellingControl()
      {
         textBoxList = WPFCommonFunctions.FindVisualChildren<TextBox>(this.parent);
         foreach (TextBox txb in textBoxList)
         {
            if (txb.SpellCheck.IsEnabled)
            {
               // Boxes that already hold the shared menu are skipped, so repeated refreshes do not
               // subscribe the handler twice. A box with a different menu throws.
               if (txb.ContextMenu == null)
               {
                  txb.ContextMenu = spellCheckContextMenu;
                 txb.ContextMenuOpening += new ContextMenuEventHandler(ContextMenuOpening);
               }
               else
                  if (txb.ContextMenu != spellCheckContextMenu)
                     throw new Exception("SpellChecker: Niespodziewano się innego menu kontentowego.");
            }
         }
   
         RefreshTextBoxSpelling();
      }

      public void AddTextToDict(TextBoxBase textBox, string text)
      {
         // The last folder name is the box's language tag, under the roaming application data
         // folder.
         string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Microsoft\Spelling\" + textBox.Language;
         try
         {
            // Without that folder nothing is written. Any IO error inside the try block is
            // swallowed below.
            if (!Directory.Exists(path))
            {
               Console.WriteLine("Brakuje słownika domyślnego: " + textBox.Language);
               return;
            }

            userDictFile = path + @"\korp.dic";

            // The file opens in append mode with UTF-16 encoding and is created if absent, giving
            // one word per line.
            using (StreamWriter sw = new StreamWriter(userDictFile, true, Encoding.Unicode))
            {
               sw.WriteLine(text);
               sw.Close();
            }
         }
         catch (Exception)
         {
         }
      }

      private void RefreshTextBoxSpelling()
      {
         if (textBoxList == null) return;
         foreach (TextBox txb in textBoxList)
            if (txb.SpellCheck.IsEnabled)
            {
               // Turning spell checking off and on again makes WPF check the text again.
               txb.SpellCheck.IsEnabled = false;
               txb.SpellCheck.IsEnabled = true;
            }
      }

      /// <summary>
      /// The menu follows the caret position, not the mouse, so the error offered is the one at the
      /// caret.
      /// </summary>
      public void ContextMenuOpening(object sender, ContextMenuEventArgs e)
      {
         TextBox txb = (TextBox)sender;
         spellCheckContextMenu.Items.Clear();
         int car = txb.CaretIndex;
         SpellingError err;
         int cm = 0;

         err = txb.GetSpellingError(car);
         if (err != null)
         {
            foreach (string sug in err.Suggestions)
            {
               MenuItem item = new MenuItem()
               {
                  Header = sug,
                  FontWeight = FontWeights.Bold,
                  Command = EditingCommands.CorrectSpellingError,
                  CommandParameter = sug,
                  CommandTarget = txb
               };

               txb.ContextMenu.Items.Insert(cm, item);
               cm++;
            }

            Separator sep = new Separator();
            txb.ContextMenu.Items.Insert(cm, sep);
            cm++;

            // With no Header set, the menu item shows the command's text. The parameter is the
            // misspelled word, cut out of the text by its start and length.
            MenuItem item1 = new MenuItem()
            {
               Command = SpellCheckerCommand.AddToDict,
               CommandTarget = txb,
               CommandParameter = txb.Text.Substring(txb.GetSpellingErrorStart(car), txb.GetSpellingErrorLength(car))
            };


            txb.ContextMenu.Items.Add(item1);

            CommandBinding cb = new CommandBinding(SpellCheckerCommand.AddToDict, addToDict_routed);
            txb.CommandBindings.Add(cb);


            MenuItem item2 = new MenuItem()
            {
               Header = "Ignoruj wszystko",
               Command = EditingCommands.IgnoreSpellingError,
               CommandTarget = txb
            };
            txb.ContextMenu.Items.Add(item2);
            cm++;

            Separator sep1 = new Separator();
            txb.ContextMenu.Items.Add(sep1);

         }

         // Cut, copy and paste are added whether or not there is an error, so the menu always has
         // at least these three items.
         MenuItem cut = new MenuItem()
         {
            Command = ApplicationCommands.Cut,
            CommandTarget = txb
         };
         txb.ContextMenu.Items.Add(cut);

         MenuItem copy = new MenuItem()
         {
            Command = ApplicationCommands.Copy,
            CommandTarget = txb
         };
         txb.ContextMenu.Items.Add(copy);

         MenuItem paste = new MenuItem()
         {
            Command = ApplicationCommands.Paste,
            CommandTarget = txb
         };
         txb.ContextMenu.Items.Add(paste);
      }

      private void addToDict_routed(object sender, ExecutedRoutedEventArgs e)
      {
         TextBox ark = (TextBox)e.OriginalSource;
         if (ark == null)
            return;
         // The word comes from the menu item's parameter. It is passed with the box so that the
         // box's language picks the dictionary folder.
         AddTextToDict(ark, e.Parameter.ToString());
      }
   }

   public class SpellCheckerCommand
   {
      /// <summary>
      /// Its text supplies the header of the add-to-dictionary menu item.
      /// </summary>
      private static RoutedUICommand _addToDict = new RoutedUICommand("Dodaj do słownika", "AddToDictionary", typeof(SpellCheckerCommand));

      public static RoutedUICommand AddToDict
      {
         get { return SpellCheckerCommand._addToDict; }
      }
   }


}
