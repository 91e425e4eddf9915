using System.Collections.ObjectModel;
using System.Windows.Input;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;

namespace DalbeBex.Content.DockWindows
{
    /// <summary>
    /// A DockWindowController whose views are tabs (bookmarks); a change of tab can be refused.
    /// </summary>
    public class DockWindowBookmarksController : DockWindowController, IDockWindowBookmarks
    {
        private readonly BookmarkComponent _bookmarkComponent;

        public DockWindowBookmarksController()
        {
            _bookmarkComponent = new BookmarkComponent(ComponentsManager.GetComponent<CurrentViewModelComponent>());
            _bookmarkComponent.BookmarkChanging += OnBookmarkChanging;
            ComponentsManager.AddComponent(_bookmarkComponent);
        }

        public ReadOnlyObservableCollection<IBookmark> Bookmarks => _bookmarkComponent.Bookmarks;

        public ICommand BookmarkCommand => _bookmarkComponent.BookmarkCommand;

        public IBookmark CurrentBookmarkSelected => _bookmarkComponent.CurrentBookmarkSelected;

        private void OnBookmarkChanging(object sender, BookmarkChangingkEventArgs e)
        {
            if (e.NewChosenBookmark != null && !CanChangeBookmark(e.NewChosenBookmark))
            {
                e.Cancel = true;
                return;
            }
            BookmarkChanging(sender, e);
        }

        /// <summary>
        /// Asked before the tab changes; set e.Cancel to keep the current tab.
        /// </summary>
        protected virtual void BookmarkChanging(object sender, BookmarkChangingkEventArgs e)
        {
        }

        /// <summary>
        /// False keeps the user from opening the tab.
        /// </summary>
        protected virtual bool CanChangeBookmark(IBookmark bookmark)
        {
            return true;
        }
    }
}
