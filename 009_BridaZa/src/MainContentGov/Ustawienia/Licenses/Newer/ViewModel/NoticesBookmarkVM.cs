/*
 * Collects notice text for the notices bookmark. Append and AppendLine add to one growing string
 * and Clear empties it, and each change raises a notification for binding. Notices has a private
 * setter, so only these three methods change it.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using Prism.Mvvm;
using System;
using System.ComponentModel;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class NoticesBookmarkVM : BindableBase, INoticesPanel, IBookmark
    {
        private string _notices;

        public string Notices
        {
            get => _notices;
            private set
            {
                if (string.Equals(_notices, value, StringComparison.Ordinal))
                    return;
                _notices = value;
                RaisePropertyChanged(nameof(Notices));
            }
        }

        //for INoticesPanel interface
        public void Append(string text)
        {
            // Null or empty text is ignored; Notices starts as null, and concatenating onto null
            // yields just the text.
            if (!string.IsNullOrEmpty(text))
                Notices += text;
        }

        public void AppendLine(string text)
        {
            // An empty argument adds no bare line break, so AppendLine("") never produces a blank
            // line.
            if (!string.IsNullOrEmpty(text))
                Notices += text + Environment.NewLine;
        }

        public void Clear()
        {
            // Resets to an empty string, not to null.
            Notices = "";
        }

        #region IBookmark interface

        public string Title => "Komunikaty";

        public string Description => null;

        private bool _bookmarkIsActive;
        public bool BookmarkIsActive
        {
            get => _bookmarkIsActive;
            set
            {
                if (_bookmarkIsActive == value)
                    return;
                _bookmarkIsActive = value;
                RaisePropertyChanged(nameof(BookmarkIsActive));
            }
        }

        #endregion IBookmark interface
    }
}
