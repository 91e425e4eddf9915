/*
 * Frames an IDockWindowContent in a WPF user control with a title label, top and bottom menu bars
 * and an overlay inner window, and reports its state changes to the DockWindowManager it is
 * registered with. The manager links itself through I_am_your_slave_and_I_set_you_as_my_lord;
 * until then, title and content-change notifications are not forwarded. Close lets OnClosing
 * handlers cancel or substitute an inner window, then tells the manager and raises OnClosed. Inner
 * windows such as message boxes go through the InnerWindow dependency property, and
 * InnerWindowClose clears them unless a CloseInnerWindow handler cancels.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DalbeBex.Content.DockWindows.Events;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.Windows;

namespace DalbeBex.Content.DockWindows
{
    /// <summary>
    /// Interaction logic for DockWindow.xaml
    /// </summary>
    public partial class DockWindow : UserControl, IDockWindowWithInnerWindow
    {
        /// <summary>
        /// Holds the content's TopMenuBar; the Content setter writes it on every assignment and
        /// clears it when content is null.
        /// </summary>
        public static readonly DependencyProperty BarMenuProperty =
                DependencyProperty.Register("BarMenu", typeof(object), typeof(DockWindow), new PropertyMetadata());

        public static readonly DependencyProperty BottomMenuProperty =
                DependencyProperty.Register("BottomMenu", typeof(object), typeof(DockWindow), new PropertyMetadata());

        /// <summary>
        /// IsDocked is true exactly while this is null, and GetWindow prefers it over the hosting
        /// window.
        /// </summary>
        Window _realWindow;
        IDockWindowContent _content;
        DockWindowManager _parentManager;
        /// <summary>
        /// Null means the taskbar caption falls back to Title.
        /// </summary>
        string _taskbarTitle = null;
        bool _notifyWindowContentChanged = false;

        /// <summary>
        /// InitializeComponent must run first because Title and Content write into lbTitle and
        /// felContent. No manager is linked yet, so these assignments notify nobody. The name is
        /// only overwritten when one is given.
        /// </summary>
        public DockWindow(IDockWindowContent content = null, string title = null, string name = null)
        {
            this.InitializeComponent();
            this.Title = title;
            this.Content = content;
            if (name != null)
                this.Name = name;
        }

        /// <summary>
        /// Called by the manager's AddDockWindow. Close, btMaximize_Click and btMinimize_Click call
        /// the stored manager directly, so they expect this to have run.
        /// </summary>
        internal void I_am_your_slave_and_I_set_you_as_my_lord(DockWindowManager parentManager)
        {
            _parentManager = parentManager;
        }

        public bool NotifyWindowContentChanged
        {
            get { return _notifyWindowContentChanged; }
            // Without a manager the value is dropped and the getter keeps its old value; with one,
            // it is stored and passed as the blinking flag for this window's taskbar tab.
            set
            {
                if (_parentManager == null)
                    return;
                _notifyWindowContentChanged = value;
                _parentManager.NotifyDockWindowContentChanged(this, _notifyWindowContentChanged);
            }
        }

        #region Events and functions

        public event EventHandler<DockWindowClosingArgs> OnClosing;

        /// <summary>
        /// Returns true only when the window really closed. A handler's CancelConent wins over
        /// Cancel: the content is shown as the inner window and the window stays open. The manager
        /// is notified before OnClosed, so its tab is already gone when OnClosed handlers run.
        /// </summary>
        public bool Close(object sender)
        {
            if (OnClosing != null)
            {
                var args = new DockWindowClosingArgs();
                OnClosing(sender, args);
                // Content handed back by a handler is shown instead of closing.
                if (args.CancelConent != null)
                {
                    InnerWindow = args.CancelConent;
                    return false;
                }
                if (args.Cancel)
                {
                    return false;
                }
            }
            _parentManager.NotifyDockWindowClose(this);
            OnClosed?.Invoke(sender, new DockWindowClosedArgs(this));
            return true;
        }

        /// <summary>
        /// Raised once the window has closed, so that its content lets go of what it holds.
        /// </summary>
        public event EventHandler<DockWindowClosedArgs> OnClosed;

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close(this);
        }

        public event EventHandler OnMaximize;
        private void btMaximize_Click(object sender, RoutedEventArgs e)
        {
            _parentManager.NotifyDockWindowMaximize(this);
            if (OnMaximize != null)
            {
                OnMaximize(this, e);
            }
        }

        public event EventHandler OnMinimize;
        private void btMinimize_Click(object sender, RoutedEventArgs e)
        {
            _parentManager.NotifyDockWindowMinimize(this);
            if (OnMinimize != null)
            {
                OnMinimize(this, e);
            }
        }
        #endregion

        public string Title
        {
            get { return (string)lbTitle.Content; }
            // Only a real change notifies the manager, so setting the same title again leaves the
            // tab caption untouched.
            set
            {
                if ((string)lbTitle.Content != value)
                {
                    lbTitle.Content = value;
                    if (_parentManager != null)
                        _parentManager.NotifyDockWindowTitleChanged(this);
                }
            }
        }

        public string TaskbarTitle
        {
            // Falls back to Title: with Title "Report" and no override this returns "Report";
            // after setting "R" it returns "R".
            get
            {
                if (_taskbarTitle != null)
                    return _taskbarTitle;
                return (string)lbTitle.Content;
            }
            set
            {
                if (_taskbarTitle != value)
                {
                    _taskbarTitle = value;
                    if (_parentManager != null)
                        _parentManager.NotifyDockWindowTitleChanged(this);
                }
            }
        }

        public bool IsTaskbarTitleSet
        {
            get
            {
                return _taskbarTitle != null;
            }
        }

        /// <summary>
        /// Sets both titles with a single manager notification; passing null for taskbarTitle
        /// clears the override. It writes lbTitle directly so the Title setter does not notify
        /// separately.
        /// </summary>
        public void SetTitles(string title, string taskbarTitle = null)
        {
            if (this.Title != title || _taskbarTitle != taskbarTitle)
            {
                lbTitle.Content = title;
                _taskbarTitle = taskbarTitle;
                if (_parentManager != null)
                    _parentManager.NotifyDockWindowTitleChanged(this);
            }
        }

        /// <summary>
        /// Zawiera zawartość (UserControl) DockWindowa
        /// </summary>
        public IDockWindowContent Content
        {
            get
            {
                return _content;
            }
            // No equality check, so reassigning the same content rebuilds the view.
            // GetDockWindowContent receives this window, which lets the content remember its
            // parent.
            set
            {
                _content = value;
                if (_content == null)
                {
                    this.felContent.Child = null;
                    this.BarMenu = null;
                    this.BottomMenu = null;
                    return;
                }
                this.felContent.Child = _content.GetDockWindowContent(this);
                // A controller's own view templates show its inner windows too.
                if (_content is IDockWindowController controller)
                    this.innerWindowHost.ContentTemplateSelector = controller.DataTemplateSelector;
                this.BarMenu = _content.TopMenuBar;
                this.BottomMenu = _content.BottomMenuBar;
            }
        }

        /// <summary>
        /// Shows the content's current element and bars again, after the content changed them.
        /// </summary>
        public void RefreshContent()
        {
            // Calls the setter again so GetDockWindowContent, TopMenuBar and BottomMenuBar are
            // read afresh.
            Content = _content;
        }

        public bool IsDocked
        {
            get
            {
                return _realWindow == null;
            }
        }

        public DockWindowManager ParentManager
        {
            get { return this._parentManager; }
        }

        public object BarMenu
        {
            get { return GetValue(BarMenuProperty); }
            set { SetValue(BarMenuProperty, value); }
        }

        public object BottomMenu
        {
            get { return GetValue(BottomMenuProperty); }
            set { SetValue(BottomMenuProperty, value); }
        }

        /// <summary>
        /// Called by the manager when this window becomes active; only contents implementing
        /// IDockWindowContentEvent are told.
        /// </summary>
        public void OnContentActivate()
        {
            if (_content is IDockWindowContentEvent)
            {
                ((IDockWindowContentEvent)_content).OnContentActivate();
            }
         }
        public void OnContentDeactivate()
        {
            if (_content is IDockWindowContentEvent)
            {
                ((IDockWindowContentEvent)_content).OnContentDeactivate();
            }
        }

        #region Inner window

        /// <summary>
        /// Names of requests that contents pass to their controller's Response.
        /// </summary>
        public static class RequestForListOfDocument
        {
            public const string ShowInnerWindow = "ShowInnerWindow";
        }

        /// <summary>
        /// Backs InnerWindow; a non-null value is shown over the content.
        /// </summary>
        public static readonly DependencyProperty InnerWindowProperty =
                DependencyProperty.Register("InnerWindow", typeof(IControl), typeof(DockWindow), new PropertyMetadata());

        /// <summary>
        /// Resource name of the icon shown on the window's taskbar tab.
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// View model shown over the content, e.g. a message box; null shows the content alone.
        /// </summary>
        public IControl InnerWindow
        {
            get { return (IControl)GetValue(InnerWindowProperty); }
            set { SetValue(InnerWindowProperty, value); }
        }

        public event EventHandler<EventCloseInnerWindowArgs> CloseInnerWindow;

        /// <summary>
        /// The closing handler is attached before the caller's handler, so the message box is
        /// closed before eventHandler sees the result. Parameter carries this window to handlers.
        /// </summary>
        public MessageBoxVM ShowMessageBox(string title, string text, MessageBoxButton buttons, EventHandler<MessageBoxResultReturn> eventHandler = null)
        {
            var messageBox = new MessageBoxVM(text, title, buttons) { Parameter = this };
            messageBox.ButtonAction += (sender, e) => InnerWindowClose();
            if (eventHandler != null)
                messageBox.ButtonAction += eventHandler;
            InnerWindow = messageBox;
            return messageBox;
        }

        /// <summary>
        /// A CloseInnerWindow handler can set Cancel to keep the current inner window shown.
        /// </summary>
        public void InnerWindowClose()
        {
            var args = new EventCloseInnerWindowArgs(this, false);
            CloseInnerWindow?.Invoke(this, args);
            if (!args.Cancel)
                InnerWindow = null;
        }

        /// <summary>
        /// A floating window answers with its own window; a docked one returns whatever window
        /// hosts it.
        /// </summary>
        public Window GetWindow()
        {
            return _realWindow ?? Window.GetWindow(this);
        }

        /// <summary>
        /// Goes through Close, so OnClosing handlers can still cancel; the result is discarded.
        /// </summary>
        public void CloseContent()
        {
            Close(this);
        }

        #endregion
    }

    /// <summary>
    /// Maps null to Collapsed and any other value to Visible, e.g. an empty menu bar object still
    /// shows.
    /// </summary>
    public class DockWindowMenuVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            else return Visibility.Visible;
        }
        /// <summary>
        /// One-way only: converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
