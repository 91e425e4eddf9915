/*
 * Keeps the list of bookmarks and the selected one, and moves the shown content to match. Choosing
 * a bookmark raises a cancellable BookmarkChanging event, deactivates the previous bookmark and
 * hands the new one to the shared CurrentViewModelComponent as the current view model. Bookmarks
 * are added and removed one at a time, and those that are IControlCommand have their property
 * changes forwarded as this component's own. Clicks arrive through BookmarkCommand with the
 * clicked object as sender.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using Prism.Commands;
using DalbeBex.Collections;
using DalbeBex.MVVM;
using DalbeBex.Content.DockWindows.Interface;
using System;

namespace DalbeBex.Content.DockWindows.Components
{
    public class BookmarkComponent : KComponent
    {
        public const string Name = nameof(BookmarkComponent);

        private CurrentViewModelComponent currentViewModel;

        private CollectionWithSelectedItem<IBookmark> bookmarks = new CollectionWithSelectedItem<IBookmark>();
        /// <summary>
        /// Each read wraps the private collection in a new read-only view, so callers can watch it
        /// but not change it; adding and removing go through AddBookmark and RemoveBookmark.
        /// </summary>
        public ReadOnlyObservableCollection<IBookmark> Bookmarks => new ReadOnlyObservableCollection<IBookmark>(bookmarks);

        public event EventHandler<BookmarkChangingkEventArgs>? BookmarkChanging;

        public IBookmark? CurrentBookmarkSelected
        {
            get => bookmarks.SelectedItem;
            set
            {
                if (Equals(CurrentBookmarkSelected, value))
                {
                    return;
                }

                // Handlers may set Cancel on these arguments; with Cancel set, the selection, the
                // previous bookmark's state and the current view model all stay as they were.
                var ea = new BookmarkChangingkEventArgs(CurrentBookmarkSelected, value);
                BookmarkChanging?.Invoke(this, ea);

                if (!ea.Cancel)
                {
                    if (bookmarks.SelectedItem is IBookmarkActions ba)
                    {
                        ba.UnactivateBookmark();
                    }

                    bookmarks.SelectedItem = value;

                    if (value is IControl control)
                    {
                        currentViewModel.CurrentViewModel = control;
                    }
                }

                // Raised even after a cancel, so a bound list re-reads SelectedItem and shows the
                // kept bookmark again.
                OnPropertyChanged(nameof(CurrentBookmarkSelected));
            }
        }

        private ICommand bookmarkCommand;
        public ICommand BookmarkCommand
        {
            get => bookmarkCommand;
            private set
            {
                if (Equals(bookmarkCommand, value))
                {
                    return;
                }

                bookmarkCommand = value;
                OnPropertyChanged(nameof(BookmarkCommand));
            }
        }

        /// <summary>
        /// Order 40 becomes OrderOnScreen; the given CurrentViewModelComponent is the one whose
        /// CurrentViewModel a selection updates.
        /// </summary>
        public BookmarkComponent(CurrentViewModelComponent currentViewModelComponent) : base(40)
        {
            SetIdentity(Name);
            ((INotifyPropertyChanged)bookmarks).PropertyChanged += BookmarksPropertyChanged;
            BookmarkCommand = new RelayCommandWithSender(BookmarkClickExecution);
            currentViewModel = currentViewModelComponent;
        }

        public void AddBookmark(IBookmark bookmark)
        {
            // A bookmark already in the list is ignored, so its change handler is never attached
            // twice.
            if (bookmarks.Contains(bookmark))
            {
                return;
            }

            bookmarks.Add(bookmark);

            if (bookmark is IControlCommand icc)
            {
                icc.PropertyChanged += Icc_PropertyChanged;
            }
        }

        /// <summary>
        /// Re-raises each property change of a bookmark under the same property name, so bindings
        /// on this component see it.
        /// </summary>
        private void Icc_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e);
        }

        public void RemoveBookmark(IBookmark bookmark)
        {
            if (!bookmarks.Contains(bookmark))
            {
                return;
            }

            if (bookmark is IControlCommand icc)
            {
                icc.PropertyChanged -= Icc_PropertyChanged;
            }

            bookmarks.Remove(bookmark);
        }

        public void ClearBookmarks()
        {
            // ToList takes a snapshot first, because RemoveBookmark changes the collection being
            // enumerated and enumerating it directly would throw.
            foreach (var icc in Bookmarks.ToList())
            {
                RemoveBookmark(icc);
            }
        }

        protected virtual bool CanChangeBookmark(IBookmark bookmark)
        {
            return true;
        }

        private void BookmarksPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Runs when the collection reports that SelectedItem changed; an IControlCommand
            // selection becomes the current view model and the bound CurrentBookmarkSelected is
            // refreshed.
            if (e.PropertyName == "SelectedItem")
            {
                if (bookmarks.SelectedItem is IControlCommand icc)
                {
                    currentViewModel.CurrentViewModel = icc;
                }
                
                RaisePropertyChanged(nameof(CurrentBookmarkSelected));
            }
        }

        private void BookmarkClickExecution(object? sender)
        {
            if (sender is IBookmark bookmark)
            {
                // Clicks on a bookmark whose BookmarkIsActive is false are ignored.
                if (bookmark.BookmarkIsActive)
                {
                    CurrentBookmarkSelected = bookmark;
                }
            }
            else if (sender is IControlCommand ic)
            {
                // A non-bookmark IControlCommand is shown directly, without the BookmarkChanging
                // event and without changing the selected bookmark.
                currentViewModel.CurrentViewModel = ic;
            }
        }
    }
}
