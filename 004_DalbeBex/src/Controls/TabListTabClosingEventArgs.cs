using System;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Opisuje arguymenty dla zamykania karty.
    /// </summary>
    public class TabListTabClosingEventArgs : EventArgs
    {
        /// <summary>
        /// Zamykana karta.
        /// </summary>
        public TabsListTab ClosingTab { get; private set; }

        /// <summary>
        /// Przypisany obiekt do karty.
        /// </summary>
        public object TabObject
        {
            // This is null when the args were created with no tab.
            get { return ClosingTab?.TabObject; }
        }

        /// <summary>
        /// Tworzy instacje argumentów <see cref="TabListTabClosingEventArgs"/>.
        /// </summary>
        /// <param name="closingTab">Zamykana karta.</param>
        public TabListTabClosingEventArgs(TabsListTab closingTab)
        {
            ClosingTab = closingTab;
        }
    }
}
