/*
 * Gives the spell-checked TextBoxes under one parent element a single shared context menu that is
 * rebuilt each time it opens. The menu lists suggestions for the error at the caret, with commands
 * to correct it, ignore it or append the word to a user dictionary file, followed by Cut, Copy and
 * Paste. SetParent comes before RefreshSpellingControl, which finds the boxes under the parent,
 * attaches the menu and restarts their spell checking. A later SetParent detaches the menu from
 * the boxes found before.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using DalbeBex.Controls;
using DalbeBex.Common;
using System.IO;
using System.Text;

namespace DalbeBex.SpellChecker
{
    public class SpellChecker
    {
        ContextMenu spellCheckContextMenu;
        string userDictFile;
        System.Collections.Generic.IEnumerable<System.Windows.Controls.TextBox> textBoxList;
        UIElement parent = null;
        public SpellChecker()
        {
            spellCheckContextMenu = new ContextMenu();
            this.parent = null;
        }

        public void SetParent(UIElement parent)
        {
            // Only boxes still holding the shared menu are detached, so a menu set elsewhere in
            // the meantime is left alone.
            if (this.parent != null)
            {
                if (textBoxList != null)
                {
                    //'dezaktywuj wcześniejsze pola z tekstem
                    foreach (TextBox textBox in textBoxList)
                    {
                        if (textBox.SpellCheck.IsEnabled && (textBox.ContextMenu == spellCheckContextMenu))
                        {
                            textBox.ContextMenu = null;
                            textBox.ContextMenuOpening -= ContextMenuOpening;
                        }
                    }
                }
            }
            this.parent = parent;
        }

        public void RefreshSpellingControl()
        {
            // The found boxes are kept so that SetParent and RefreshTextBoxSpelling can reach them
            // later.
            textBoxList = WPFCommonFunctions.FindVisualChildren<TextBox>(this.parent);
            foreach (TextBox textBox in textBoxList)
            {
                if (textBox.SpellCheck.IsEnabled)
                {
                    // Boxes without a menu get the shared one and its opening handler; a box
                    // already holding it is skipped, and any other menu makes this throw rather
                    // than be replaced.
                    if (textBox.ContextMenu == null)
                    {
                        textBox.ContextMenu = spellCheckContextMenu;
                        textBox.ContextMenuOpening += ContextMenuOpening;
                    }
                    else if (textBox.ContextMenu != spellCheckContextMenu)
                    {
                        throw new System.Exception("SpellChecker: Niespodziewano się innego menu kontentowego.");
                    }

                }
            }
            RefreshTextBoxSpelling();
        }

        /// <summary>
        /// Dodaje tekst do słownika użytkownika
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="text"></param>
        public void AddTextToDict(TextBoxBase textBox, string text)
        {
            // The path is the roaming application data folder plus Microsoft\Spelling and the
            // box's language tag, for example ...\Microsoft\Spelling\pl-PL for language pl-PL.
            string dictPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Spelling\\" + textBox.Language?.ToString();
            try
            {
                //'zawsze powinien być domyślny słownik odnaleziony
                if (Directory.Exists(dictPath) == false)
                {
                    // If that folder is missing, the word is only reported on the console and
                    // nothing is written.
                    Console.WriteLine("Brakuje słownika domyślnego: " + textBox.Language?.ToString());
                    return;
                }

                userDictFile = dictPath + "\\korp.dic";

                // Each call appends the text as one line to korp.dic in UTF-16 (Encoding.Unicode)
                // and creates the file if needed; any exception on the way is caught and dropped.
                using (var sw = new StreamWriter(path: userDictFile, append: true, encoding: Encoding.Unicode))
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
            if (textBoxList == null)
                return;

            foreach (var textBox in textBoxList)
            {
                if (textBox.SpellCheck.IsEnabled)
                {
                    // Turning checking off and then on makes WPF check the box again, for example
                    // after a word was added.
                    textBox.SpellCheck.IsEnabled = false;
                    textBox.SpellCheck.IsEnabled = true;
                }
            }
        }

        public void ContextMenuOpening(Object sender, ContextMenuEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // The shared menu is emptied on every opening, so nothing from a previous box or caret
            // position remains; tb.ContextMenu below is this same menu.
            spellCheckContextMenu.Items.Clear();
            int iCarIndex = tb.CaretIndex;
            int itemIndex = 0;

            // Null when the caret is not inside a misspelled word; the menu then shows only Cut,
            // Copy and Paste.
            SpellingError SPerr = tb.GetSpellingError(iCarIndex);

            if (SPerr != null)
            {
                // For the word teh with suggestions the and ten, the menu becomes: the, ten,
                // separator, add to dictionary, Ignoruj wszystko, separator, Cut, Copy, Paste.
                foreach (string s in SPerr.Suggestions)
                {
                    MenuItem mi = new MenuItem();
                    mi.Header = s;
                    mi.FontWeight = FontWeights.Bold;
                    mi.Command = EditingCommands.CorrectSpellingError;
                    mi.CommandParameter = s;
                    mi.CommandTarget = tb;

                    tb.ContextMenu.Items.Insert(itemIndex, mi);
                    itemIndex++;
                }

                Separator sep = new Separator();
                tb.ContextMenu.Items.Insert(itemIndex, sep);
                itemIndex++;

                //add to dict
                MenuItem miAdd = new MenuItem { Command = SpellCheckerCommand.AddToDict, CommandTarget = tb, CommandParameter = tb.Text.Substring(tb.GetSpellingErrorStart(iCarIndex), tb.GetSpellingErrorLength(iCarIndex)) };
                // Its parameter is the misspelled word, cut from the text using the error's start
                // and length at the caret.
                tb.ContextMenu.Items.Add(miAdd);
                // The binding on the box routes SpellCheckerCommand.AddToDict, raised by the menu
                // item targeting this box, to addToDict_routed.
                var ctAdd = new CommandBinding(SpellCheckerCommand.AddToDict, addToDict_routed);
                tb.CommandBindings.Add(ctAdd);

                MenuItem miIgnoreAll = new MenuItem();
                miIgnoreAll.Header = "Ignoruj wszystko";
                miIgnoreAll.Command = EditingCommands.IgnoreSpellingError;
                miIgnoreAll.CommandTarget = tb;
                tb.ContextMenu.Items.Add(miIgnoreAll);
                itemIndex++;

                Separator sep2 = new Separator();
                tb.ContextMenu.Items.Add(sep2);
            }
            // These three items are added on every opening, whether or not an error was found.
            MenuItem miCut = new MenuItem { Command = ApplicationCommands.Cut, CommandTarget = tb };
            tb.ContextMenu.Items.Add(miCut);

            MenuItem miCopy = new MenuItem() { Command = ApplicationCommands.Copy, CommandTarget = tb };
            tb.ContextMenu.Items.Add(miCopy);

            MenuItem miPaste = new MenuItem() { Command = ApplicationCommands.Paste, CommandTarget = tb };
            tb.ContextMenu.Items.Add(miPaste);
        }

        void addToDict_routed(object sender, ExecutedRoutedEventArgs e)
        {
            // The original source is the box set as CommandTarget, and the parameter is the word
            // stored on the menu item.
            var textBox = (TextBox)e.OriginalSource;
            if (textBox == null)
                return;

            AddTextToDict(textBox, e.Parameter.ToString());
        }
    }
}
