/*
 * Wraps one WPF element as a printable page and publishes its sizes and print flag through
 * INotifyPropertyChanged, so bound views can react to them. Assigning Content, including through
 * the constructor, copies the element's Width and Height into OriginalPageWidth and
 * OriginalPageHeight, which only this class can set. ActualPageWidth and ActualPageHeight are left
 * for callers to set. Every setter returns early when the value is unchanged, so PropertyChanged
 * fires only on real changes.
 */
using System;

using System.Windows;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Markup;
using System.Drawing.Imaging;

namespace BridaZa.ElementySystemu.Drukowanie
{
    public class PrintPage : INotifyPropertyChanged
    {
        public double ActualPageWidth
        {
            get { return _actualPageWidth; }
            set
            {
                if (_actualPageWidth == value) return;
                _actualPageWidth = value;
                OnPropertyChanged("ActualPageWidth");
            }
        }
        double _actualPageWidth;
        
        public double ActualPageHeight
        {
            get { return _actualPageHeight; }
            set
            {
                if (_actualPageHeight == value) return;
                _actualPageHeight = value;
                OnPropertyChanged("ActualPageHeight");
            }
        }
        double _actualPageHeight;

        public double OriginalPageWidth
        {
            get { return _originalPageWidth; }
            private set
            {
                if (_originalPageWidth == value) return;
                _originalPageWidth = value;
                OnPropertyChanged("OriginalPageWidth");
            }
        }
        double _originalPageWidth;

        public double OriginalPageHeight
        {
            get { return _originalPageHeight; }
            private set
            {
                if (_originalPageHeight == value) return;
                _originalPageHeight = value;
                OnPropertyChanged("OriginalPageHeight");
            }
        }
        double _originalPageHeight;

        /// <summary>
        /// Once a non-null element is set, Content must not be replaced by null, because the change
        /// handler then reads Width from a null reference. A null passed to the constructor is
        /// ignored, because it equals the initial null field.
        /// </summary>
        public FrameworkElement Content
        {
            get { return _content; }
            set
            {
                if (object.Equals(_content, value)) return;
                _content = value;
                // The original sizes are refreshed before Content is raised, so handlers of the
                // Content notification already see the new sizes.
                OnContentChanged();
                OnPropertyChanged("Content");
            }
        }
        FrameworkElement _content;

        /// <summary>
        /// One StyleResources instance is shared by every page. It is created once, before the type
        /// is first used.
        /// </summary>
        public static CSharpClasses.Common.StyleResources StyleDefinition { get; private set; }

        static PrintPage()
        {
            StyleDefinition = new CSharpClasses.Common.StyleResources("pack://application:,,,/BridaZa;component/Resources/Style/Default/");
        }

        /// <summary>
        /// An element with no explicit Width or Height gives NaN here, which is the WPF default for
        /// those properties. Because NaN never equals itself, the guard in the Original setters
        /// then lets a notification through on every content change.
        /// </summary>
        private void OnContentChanged()
        {
            this.OriginalPageWidth = Content.Width;
            this.OriginalPageHeight = Content.Height;
        }

        #region ToPrint
        public bool ToPrint
        {
            get { return _toPrint; }
            set
            {
                if (_toPrint == value) return;
                _toPrint = value;
                OnPropertyChanged("ToPrint");
            }
        }
        /// <summary>
        /// Pages start out marked for printing.
        /// </summary>
        bool _toPrint = true;
        private void ToPrintChanged()
        {
            var eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs("ToPrint"));
            }
        }
        #endregion

        public PrintPage(FrameworkElement content)
        {
            Content = content;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var eh = PropertyChanged;
            if (eh != null)
                eh(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
