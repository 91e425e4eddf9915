using System.ComponentModel;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Setting Cancel to true lets a handler veto a tab change. Both tabs are set by the caller
    /// after construction and either can be null.
    /// </summary>
    public class TabListTabChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Aktualnie wybrana karta.
        /// </summary>
        public TabsListTab CurrentSelectedTab { get; set; }

        /// <summary>
        /// Nowa wybierana karta.
        /// </summary>
        public TabsListTab NewSelectedTab { get; set; }

        /// <summary>
        /// Przypisany obiekt do aktualnej karty.
        /// </summary>
        public object CurrentTabObject
        {
            // These return null when the corresponding tab is unset.
            get { return CurrentSelectedTab?.TabObject; }
        }

        /// <summary>
        /// Przypisany obiekt do nowej karty.
        /// </summary>
        public object NewTabObject
        {
            get { return NewSelectedTab?.TabObject; }
        }

        /// <summary>
        /// Tworzy nową instację klasy <see cref="TabListTabChangingEventArgs"/>.
        /// </summary>
        public TabListTabChangingEventArgs() : base() { }
    }
}
