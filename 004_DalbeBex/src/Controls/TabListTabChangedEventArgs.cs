using System;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Klasa reprezentujące argumenty dla zadrzenia <see cref="TabsList.TabListTabChanged"/>.
    /// </summary>
    public class TabListTabChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Aktualnie wybrana karta.
        /// </summary>
        public readonly TabsListTab SelectedTab;

        /// <summary>
        /// Przypisany obiekt do karty.
        /// </summary>
        public object TabObject
        {
            get
            {
                // This is null when there is no selected tab.
                return SelectedTab?.TabObject;
            }
        }

        /// <summary>
        /// Tworzy instację klasy <see cref="TabListTabChangedEventArgs"/>
        /// </summary>
        /// <param name="selectedTab">Aktualnie wybrana karta.</param>
        public TabListTabChangedEventArgs(TabsListTab selectedTab)
        {
            SelectedTab = selectedTab;
        }
    }
}
