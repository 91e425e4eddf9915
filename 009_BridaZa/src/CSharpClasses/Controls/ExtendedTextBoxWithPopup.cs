/*
 * A text box that owns a popup showing whatever ContentPopup holds. A press and then a release
 * over the focused box toggles the popup. Selecting text cancels that toggle unless
 * ShowPopupSelectedText is set. Opening the popup captures the mouse to its content, and closing
 * it releases the mouse and focuses the box again. Focus moving outside the box and its popup
 * closes the popup, except focus moving to the window, which is sent back to the box;
 * PropertyChanged reports each change of PopupIsOpen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;

namespace CSharpClasses.Controls
{
    /// <summary>
    /// Content written between the control's tags in XAML goes into ContentPopup.
    /// </summary>
    [ContentProperty("ContentPopup")]
    public class ExtendedTextBoxWithPopup : ExtendedTextBox, System.ComponentModel.INotifyPropertyChanged
    {
        public static readonly DependencyProperty ContentPopupProperty =
            DependencyProperty.Register("ContentPopup", typeof(object), typeof(ExtendedTextBoxWithPopup),
            new PropertyMetadata());

        public static readonly DependencyProperty DisableShowPopupProperty =
            DependencyProperty.Register("DisableShowPopup", typeof(bool), typeof(ExtendedTextBoxWithPopup),
            new PropertyMetadata(false));
        public static readonly DependencyProperty ShowPopupSelectedTextProperty =
            DependencyProperty.Register("ShowPopupSelectedText", typeof(bool), typeof(ExtendedTextBoxWithPopup),
            new PropertyMetadata(false));
        
        /// <summary>
        /// Set by a press and cleared by a selection, a toggle or a close; a release toggles the
        /// popup only while this is still set.
        /// </summary>
        private bool _mouseDown;
        private Popup _popup;
        private Border _popupBorder;
        private ContentPresenter _contentPopup;

        public ExtendedTextBoxWithPopup()
            : base()
        {
            PreparePopup();
            this.PreviewMouseDown += ExtTextBoxWithDropWindow_MouseDown;
            this.PreviewMouseUp += ExtTextBoxWithDropWindow_MouseUp;
            this.SelectionChanged += ExtendedTextBoxWithPopup_SelectionChanged;
            this.LostKeyboardFocus += ExtendedTextBoxWithPopup_LostKeyboardFocus;
        }

        private void ExtendedTextBoxWithPopup_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // A drag that selects text clears the waiting press, so the release that ends the
            // selection leaves the popup as it is.
            if (SelectionLength > 0 && !ShowPopupSelectedText)
            {
                _mouseDown = false;
            }
        }

        private void ExtTextBoxWithDropWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!DisableShowPopup)
            {
                _mouseDown = true;
            }
        }

        private void ExtTextBoxWithDropWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (DisableShowPopup || !_mouseDown || !IsFocused)
            {
                return;
            }
            // A release inside the open popup's border leaves both the popup and the waiting press
            // unchanged.
            if (PopupIsOpen)
            {
                if (VisualTreeHelper.HitTest(_popupBorder, e.GetPosition(_popupBorder)) != null)
                {
                    return;
                }
            }
            _mouseDown = false;
            // A release whose point no longer hits the box closes the popup instead of toggling
            // it; a toggle is marked handled so ordinary handlers do not receive the release.
            if (VisualTreeHelper.HitTest(this, e.GetPosition(this)) == null)
            {
                PopupIsOpen = false;
                return;
            }
            PopupIsOpen = !PopupIsOpen;
            e.Handled = true;
        }

        /// <summary>
        /// Builds popup, then border, then presenter, once. The presenter's Content is bound to
        /// ContentPopup and the popup's DataContext to the box's own.
        /// </summary>
        private void PreparePopup()
        {
            _contentPopup = new ContentPresenter();
            Binding binding = new Binding()
            {
                Source = this,
                Path = new PropertyPath("ContentPopup"),
                NotifyOnTargetUpdated = true,
            };
            _contentPopup.SetBinding(ContentPresenter.ContentProperty, binding);
            _popupBorder = new Border()
            {
                BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0),
                BorderBrush = Brushes.LightGray,
                Background = Brushes.White,
                MinHeight = 10,
                MinWidth = 10,
                Child = _contentPopup
            };
            _popup = new Popup()
            {
                Child = _popupBorder,
                StaysOpen = false,
                PopupAnimation = PopupAnimation.Slide,
                AllowsTransparency = true,
                PlacementTarget = this
            };
            _popup.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = this });
            _popup.Closed += Popup_Closed;
            // Adding the popup as a logical and visual child links it to this box; the lost-focus
            // handler's walk up the parents relies on this to find focus inside the popup.
            AddLogicalChild(_popup);
            AddVisualChild(_popup);
        }

        /// <summary>
        /// Because StaysOpen is false, the popup can close by itself after an outside click. This
        /// handler clears the press, releases capture, focuses the box and reports PopupIsOpen,
        /// because such a close does not go through the setter.
        /// </summary>
        private void Popup_Closed(object sender, System.EventArgs e)
        {
            _mouseDown = false;
            Mouse.Capture(null);
            Focus();
            OnPropertyChanged("PopupIsOpen");
        }

        /// <summary>
        /// Walks up from the newly focused element through visual parents, or logical ones where
        /// there is no visual parent. If the walk reaches this box, focus is still inside the
        /// control, so the handler is attached to that element to keep watching. It is detached
        /// from that element once the element loses focus.
        /// </summary>
        private void ExtendedTextBoxWithPopup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            FrameworkElement fe1 = e.NewFocus as FrameworkElement;
            if (e.OldFocus is FrameworkElement && e.OldFocus != this)
            {
                ((FrameworkElement)e.OldFocus).LostKeyboardFocus -= ExtendedTextBoxWithPopup_LostKeyboardFocus;
            }
            while (fe1 != null)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(fe1);
                if (parent == null)
                    parent = LogicalTreeHelper.GetParent(fe1);
                if (parent == this)
                {
                    ((FrameworkElement)e.NewFocus).LostKeyboardFocus += ExtendedTextBoxWithPopup_LostKeyboardFocus;
                    return;
                }
                fe1 = parent as FrameworkElement;
            }
            if (e.NewFocus != null)
            {
                // Focus landing on the window itself is sent back to the box and the popup stays
                // open; focus landing anywhere else outside closes it.
                if (e.NewFocus == Window.GetWindow(this))
                {
                    this.Focus();
                    return;
                }
                PopupIsOpen = false;
            }
        }

        /// <summary>
        /// The setter acts only when the value changes. Opening captures the mouse to the popup
        /// content's subtree, closing releases the capture and focuses the box, and both clear the
        /// waiting press and report the change.
        /// </summary>
        public bool PopupIsOpen
        {
            get { return _popup.IsOpen; }
            set
            {
                if (_popup.IsOpen != value)
                {
                    _mouseDown = false;
                    _popup.IsOpen = value;
                    if (value)
                    {
                        Mouse.Capture(_contentPopup, CaptureMode.SubTree);
                    }
                    else
                    {
                        Mouse.Capture(null);
                        Focus();
                    }
                    OnPropertyChanged("PopupIsOpen");
                }
            }
        }
        public bool ShowPopupSelectedText
        {
            get
            {
                return (bool)GetValue(ShowPopupSelectedTextProperty);
            }
            set
            {
                SetValue(ShowPopupSelectedTextProperty, value);
            }
        }        
        public object ContentPopup
        {
            get
            {
                return GetValue(ContentPopupProperty);
            }
            set
            {
                SetValue(ContentPopupProperty, value);
            }
        }

        public bool DisableShowPopup
        {
            get
            {
                return (bool)GetValue(DisableShowPopupProperty);
            }
            set
            {
                SetValue(DisableShowPopupProperty, value);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string status)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(status));
            }
        }
    }
}
