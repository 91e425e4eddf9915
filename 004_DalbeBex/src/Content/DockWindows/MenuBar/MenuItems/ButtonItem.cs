/*
 * A bindable menu button holding text, a command, a command parameter, an image key and a tooltip.
 * Each of these raises PropertyChanged only when its value actually changes. The key constructor
 * fills the text and tooltip from one string and builds the image key by prefixing it. The modules
 * instead create buttons with an object initializer.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace DalbeBex.Content.DockWindows.MenuBar.MenuItems
{
    public class ButtonItem : IMenuBarItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Predefined label strings. When one is passed to the key constructor, it becomes the text
        /// and the tooltip, and with the prefix added, the image key.
        /// </summary>
        public const string BTN_BACK = "WRÓĆ";
        public const string BTN_NEW = "UTWÓRZ";
        public const string BTN_CANCEL = "ANULUJ";
        public const string BTN_SAVE = "ZAPISZ";
        public const string BTN_DEFAULT = "DOMYŚLNIE";
        public const string BTN_PRINT = "DRUKUJ";
        public const string BTN_PDF = "WYGENERUJ PDF";
        public const string BTN_PDF_ALL = "WYGENERUJ WSZYSTKIE PDF";

        private string _text;
        private ICommand _command;
        private object _parameter;
        private string _image;
        private string _tooltip;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                // string.Equals compares by value, so assigning equal text raises no notification.
                // Null compared with null also counts as equal.
                if (string.Equals(this._text, value))
                {
                    return;
                }
                this._text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public ICommand Command
        {
            get { return _command; }
            set
            {
                // This is the static object.Equals, which compares references and nulls first and
                // then defers to the command's own Equals. The parameter setter relies on the same
                // comparison.
                if (Equals(this._command, value))
                {
                    return;
                }

                this._command = value;
                OnPropertyChanged(nameof(Command));
            }
        }

        public object Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(this._parameter, value))
                {
                    return;
                }
                this._parameter = value;
                OnPropertyChanged(nameof(Parameter));
            }
        }

        public string Image
        {
            get => _image;
            set
            {
                if (string.Equals(this._image, value))
                {
                    return;
                }
                this._image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public string ToolTip
        {
            get => _tooltip;
            set
            {
                if (string.Equals(this._tooltip, value))
                {
                    return;
                }
                this._tooltip = value;
                OnPropertyChanged(nameof(ToolTip));
            }
        }

        public ButtonItem()
        { }

        /// <summary>
        /// For example, key "X" gives Text "X", ToolTip "X" and Image "IconX". The setters try to
        /// notify, but no handler can be attached yet inside the constructor.
        /// </summary>
        public ButtonItem(string key)
        {
            this.Text = key;
            this.Image = "Icon" + key;
            this.ToolTip = key;
        }

        /// <summary>
        /// When no name is passed, the caller's member name fills it in. Every setter here passes
        /// nameof explicitly instead.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
