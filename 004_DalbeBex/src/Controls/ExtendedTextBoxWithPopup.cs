/*
 * Extends the preview text box with a popup that shows ContentPopup, through ContentPopupTemplate,
 * placed relative to the box. A mouse-down that may open the popup arms a flag, and the following
 * mouse-up opens it if the box has keyboard focus. A selection made while the flag is armed
 * disarms it, unless ShowPopupSelectedText is set. The PopupIsOpen setter owns the popup's
 * lifetime: opening builds the popup, border and content wrapper through PreparePopup and captures
 * the mouse, and closing releases the capture, unhooks and detaches the popup and drops all three
 * references. Keyboard focus moving outside the box and its focused descendants closes the popup,
 * and PropertyChanged reports PopupIsOpen.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DalbeBex.Controls.Primitive.Enums;
using DalbeBex.Controls.Visual.TreeHelper;

namespace DalbeBex.Controls
{
    /// <summary>
    /// XAML content written inside the element is assigned to ContentPopup.
    /// </summary>
    [System.Windows.Markup.ContentProperty("ContentPopup")]
    public class ExtendedTextBoxWithPopup : ExtendedTextBox, INotifyPropertyChanged
    {
        /// <summary>
        /// Backed by IsEditableProperty, which is registered under this property's name. It is
        /// consulted only when the box is read-only, in which case mouse input can open the popup
        /// only while this is true.
        /// </summary>
        public bool CanOpenPopup
        {
            get
            {
                return (bool)GetValue(IsEditableProperty);
            }
            set
            {
                SetValue(IsEditableProperty, value);
            }
        }

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(CanOpenPopup), typeof(bool), typeof(ExtendedTextBoxWithPopup), new PropertyMetadata(true));

        /// <summary>
        /// Wires the box's own preview mouse events, selection, focus loss and DataContext changes
        /// to the popup logic.
        /// </summary>
        public ExtendedTextBoxWithPopup()
        {
            this.PreviewMouseDown += new MouseButtonEventHandler(ExtTextBoxWithDropWindow_MouseDown);
            this.PreviewMouseUp += new MouseButtonEventHandler(ExtTextBoxWithDropWindow_MouseUp);
            this.SelectionChanged += ExtendedTextBoxWithPopup_SelectionChanged;
            this.LostKeyboardFocus += ExtendedTextBoxWithPopup_LostKeyboardFocus;
            this.DataContextChanged += ExtendedTextBoxWithPopup_DataContextChanged;
        }
        #region OnContentPopupChanged 事件
        /// <summary>
        /// Raised by ContentPopupChanged with null arguments whenever ContentPopup changes, whether
        /// or not the popup exists.
        /// </summary>
        public event EventHandler OnContentPopupChanged;
        #endregion
        void ExtendedTextBoxWithPopup_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this._popup == null) return;
            // Keeps an existing popup's DataContext in step. A popup built later copies the
            // DataContext in PreparePopup.
            this._popup.DataContext = e.NewValue;
        }

        private void ExtendedTextBoxWithPopup_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Dragging to select text disarms the pending open, so the mouse-up that ends the
            // selection does not open the popup.
            if (SelectionLength > 0 && ShowPopupSelectedText == false)
            {
                _mouseDown = false;
            }
        }

        /// <summary>
        /// Armed on mouse-down only while the popup is closed and allowed to open. Cleared when the
        /// popup opens or text is selected. Mouse-up ignores clicks that did not arm it.
        /// </summary>
        private bool _mouseDown;
        private Popup _popup;
        private Border _popupBorder;

        private void ExtTextBoxWithDropWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadOnly == true && CanOpenPopup == false) return;
            if (DisableShowPopup == false && PopupIsOpen == false)
            {
                _mouseDown = true;
            }
        }

        private void ExtTextBoxWithDropWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // With the popup open, a click on an element inside any ExtendedTextBoxWithPopup is
            // handled and leaves the popup open. When nothing is directly under the mouse, the
            // popup closes if the point misses the popup border or hits this box.
            if (_mouseDown == false) return;
            if (IsReadOnly == true && CanOpenPopup == false) return;

            //Close it
            if (PopupIsOpen == true && _popup != null)
            {
                DependencyObject doClicked = Mouse.DirectlyOver as DependencyObject;
                if (doClicked != null)
                {
                    var testWPF = KVisualTreeHelper.FindAncestor<ExtendedTextBoxWithPopup>(doClicked);
                    if (testWPF != null)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else //This shouldn't involve Inline object
                {
                    if (VisualTreeHelper.HitTest(_popupBorder, e.GetPosition(_popupBorder)) == null
                            || VisualTreeHelper.HitTest(this, e.GetPosition(this)) != null)
                    {
                        this.PopupIsOpen = false;
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }

            // A box without focus, or with the popup disabled, closes the popup and swallows the
            // click instead of opening it.
            if (DisableShowPopup == true || IsFocused == false)
            {
                e.Handled = true;
                this.PopupIsOpen = false;
                return;
            }

            //open it
            _mouseDown = false;
            // The flag is disarmed before opening, so one press opens the popup at most once. When
            // the popup ends up open, the mouse-up is marked handled.
            this.PopupIsOpen = !this.PopupIsOpen;
            //IMPORTANT!!! THIS EVENT(MOUSEUP) MUST HANDLED! OR THERE WILL BE AN ERROR
            if (PopupIsOpen == true)
            {
                e.Handled = true;
            }
        }



        private ContentControl _contentPopupWrapper;
        /// <summary>
        /// Builds the wrapper, border and popup chain and adds the popup to this control's logical
        /// and visual trees. StaysOpen is false, so the popup can close itself, and Popup_Closed
        /// then tears it down through PopupIsOpen. Content and template are copied at build time,
        /// and later changes reach the wrapper through the property callbacks.
        /// </summary>
        private void PreparePopup()
        {
            _contentPopupWrapper = new ContentControl();

            _popupBorder = new Border()
            {
                BorderThickness = new Thickness(1, 1, 1, 1),
                BorderBrush = Brushes.LightGray,
                Background = Brushes.White,
                MinHeight = 10,
                MinWidth = 10,
                Child = _contentPopupWrapper //2.0.例外：此系統物件上沒有邏輯性子系 - 4703-1
            };

            _popup = new Popup()
            {
                Child = _popupBorder,
                StaysOpen = false,
                PopupAnimation = PopupAnimation.Slide,
                AllowsTransparency = true,
                PlacementTarget = this,
                DataContext = this.DataContext
            };
            _popup.Closed += Popup_Closed;
            base.AddLogicalChild(_popup);
            base.AddVisualChild(_popup);

            //Content
            _contentPopupWrapper.Content = this.ContentPopup;
            _contentPopupWrapper.ContentTemplate = this.ContentPopupTemplate;
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // A self-closed popup goes through the setter so that capture is released and the
            // popup is removed from the trees. The sender check ignores closes from a popup that
            // has already been replaced.
            if (sender == _popup) PopupIsOpen = false;
        }

        /// <summary>
        /// Walks up from the newly focused element through its visual parents, or its logical
        /// parent when there is no visual one. If the walk reaches this box, the same handler is
        /// hooked to that element so focus leaving it is checked too. The previous focus holder is
        /// unhooked unless it is this box. Focus that ends outside closes the popup, except that
        /// focus moving to the owning window is sent back to this box with the popup left as it is.
        /// </summary>
        private void ExtendedTextBoxWithPopup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            FrameworkElement fe = e.NewFocus as FrameworkElement;
            FrameworkElement oldFe = e.OldFocus as FrameworkElement;
            if (oldFe != null && oldFe != this)
            {
                oldFe.LostKeyboardFocus -= ExtendedTextBoxWithPopup_LostKeyboardFocus;
            }
            while (null != fe)
            {
                DependencyObject dog = VisualTreeHelper.GetParent(fe);
                if (null == dog)
                    dog = LogicalTreeHelper.GetParent(fe);
                if (dog == this)
                {
                    ((FrameworkElement)e.NewFocus).LostKeyboardFocus += ExtendedTextBoxWithPopup_LostKeyboardFocus;
                    break;
                }
                fe = dog as FrameworkElement;
            }
            if (fe == null)
            {
                if (e.NewFocus != null)
                {
                    if (e.NewFocus == System.Windows.Window.GetWindow(this))
                    {
                        this.Focus();
                        return;
                    }
                    this.PopupIsOpen = false; 
                }
            }
        }

        /// <summary>
        /// The getter is true only while a popup exists and is open. Opening captures the mouse to
        /// the wrapper's subtree. Closing unhooks Closed before closing, so Popup_Closed does not
        /// run again, and nulls all three references so the next opening rebuilds the popup.
        /// PropertyChanged fires on every assignment, even when the value does not change.
        /// </summary>
        public bool PopupIsOpen
        {
            get
            {
                return (_popup != null && _popup.IsOpen);
            }
            set
            {
                if (value == true)
                {
                    if (_popup == null)
                    {
                        PreparePopup();
                    }
                    _popup.IsOpen = true;
                    Mouse.Capture(this._contentPopupWrapper, System.Windows.Input.CaptureMode.SubTree);
                }
                else
                {
                    Mouse.Capture(null);
                    if (_popup != null)
                    {
                        _popup.Closed -= Popup_Closed;
                        _popup.IsOpen = false;
                        base.RemoveLogicalChild(_popup);
                        base.RemoveVisualChild(_popup);
                    }
                    _popup = null; _popupBorder = null; _contentPopupWrapper = null;
                }
                OnPropertyChanged("PopupIsOpen");
            }
        }
        /// <summary>
        /// When false, which is the default, selecting text disarms the pending popup open.
        /// </summary>
        public static readonly DependencyProperty ShowPopupSelectedTextProperty = DependencyProperty.Register(
            nameof(ShowPopupSelectedText), typeof(bool), typeof(ExtendedTextBoxWithPopup),
            new PropertyMetadata(false));

        public bool ShowPopupSelectedText
        {
            get { return (bool)GetValue(ShowPopupSelectedTextProperty); }
            set { SetValue(ShowPopupSelectedTextProperty, value); }
        }

        /// <summary>
        /// The change callback updates a wrapper that already exists and raises
        /// OnContentPopupChanged.
        /// </summary>
        public static readonly DependencyProperty ContentPopupProperty =
                             DependencyProperty.Register(nameof(ContentPopup), typeof(object),
                             typeof(ExtendedTextBoxWithPopup), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ContentPopupChanged)));
        public object ContentPopup
        {
            get { return GetValue(ContentPopupProperty); }
            set { SetValue(ContentPopupProperty, value); }
        }

        public static readonly DependencyProperty ContentPopupTemplateProperty =
                             DependencyProperty.Register(nameof(ContentPopupTemplate), typeof(object),
                             typeof(ExtendedTextBoxWithPopup), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ContentPopupTemplateChanged)));
        public DataTemplate ContentPopupTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ContentPopupTemplateProperty);
            }
            set
            {
                SetValue(ContentPopupTemplateProperty, value);
            }
        }

        /// <summary>
        /// When true, mouse-down never arms the open, and an armed mouse-up closes the popup
        /// instead of opening it.
        /// </summary>
        public static readonly DependencyProperty DisableShowPopupProperty =
                                     DependencyProperty.Register(nameof(DisableShowPopup), typeof(bool),
                                     typeof(ExtendedTextBoxWithPopup), new PropertyMetadata(false));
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

        private static void ContentPopupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedTextBoxWithPopup text = d as ExtendedTextBoxWithPopup;
            if (text != null)
            {
                if (text._contentPopupWrapper != null)
                {
                    text._contentPopupWrapper.Content = e.NewValue;
                }
                text.OnContentPopupChanged?.Invoke(text, null);
            }
        }
        /// <summary>
        /// Applies a new template only to an existing wrapper. Otherwise PreparePopup picks the
        /// template up on the next opening.
        /// </summary>
        private static void ContentPopupTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedTextBoxWithPopup text = d as ExtendedTextBoxWithPopup;
            if (text != null && text._contentPopupWrapper != null)
            {
                text._contentPopupWrapper.ContentTemplate = (DataTemplate)e.NewValue;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used only for PopupIsOpen, which is a plain property, so it needs this notification for
        /// bindings to update.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
