/*
 * Event data for a cancelable bookmark switch. Handlers read the current and the newly chosen
 * bookmark, and can set the inherited Cancel flag to stop the change.
 */
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;

namespace DalbeBex.Content.DockWindows.Components
{
    public class BookmarkChangingkEventArgs : CancelEventArgs
    {
        public DalbeBex.Content.DockWindows.Interface.IBookmark CurrentBookmark { get;  }
        public DalbeBex.Content.DockWindows.Interface.IBookmark NewChosenBookmark { get;  }
        /// <summary>
        /// Both bookmarks are stored exactly as given, and neither one is checked for null.
        /// </summary>
        public BookmarkChangingkEventArgs(DalbeBex.Content.DockWindows.Interface.IBookmark currentBookmark , DalbeBex.Content.DockWindows.Interface.IBookmark newChosenBookmark   )
        {
            CurrentBookmark = currentBookmark; 
            NewChosenBookmark = newChosenBookmark; 
         }
    }
}
