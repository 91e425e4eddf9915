/*
 * Exposes one static routed UI command, AddToDictionary, that menus and command bindings can
 * share.
 */
using System.Windows.Input;

namespace DalbeBex.SpellChecker
{
    public class SpellCheckerCommand
    {
        private static readonly RoutedUICommand _addToDict = new RoutedUICommand("Dodaj do słownika", "AddToDictionary", typeof(SpellCheckerCommand));

        public  static RoutedUICommand AddToDict { get { return _addToDict; } }
    }
}
