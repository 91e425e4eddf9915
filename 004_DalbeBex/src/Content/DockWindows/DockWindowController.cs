using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Events;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Content.DockWindows.Selectors;
using DalbeBex.Language;
using Prism.Mvvm;

namespace DalbeBex.Content.DockWindows
{
    /// <summary>
    /// Base of the controllers that fill a DockWindow: it holds the window's components (menu bars,
    /// helper panel, the view model shown now), its modules (Save, Print, Help, Magnification),
    /// the view templates, the inner window and the closing sequence.
    /// </summary>
    public class DockWindowController : BindableBase, IDockWindowController, IDockWindowContent, IDockWindowContentAction
    {
        private readonly CurrentViewModelComponent _currentViewModelComponent;
        private DockWindow _dockWindow;
        private string _title;
        private bool _isReadOnly;
        private int _busyCount;

        public DockWindowController()
        {
            ComponentsManager = new KComponentsManager();
            DataTemplateSelector = new DockWindowContentSelector();
            _currentViewModelComponent = new CurrentViewModelComponent();
            _currentViewModelComponent.CurrentViewModelChanged += CurrentViewModelComponent_CurrentViewModelChanged;
            ComponentsManager.AddComponent(_currentViewModelComponent);
        }

        #region Components and modules

        public KComponentsManager ComponentsManager { get; }

        public DockWindowContentSelector DataTemplateSelector { get; }

        public void AddDataTemplate(Type data, Type view) => DataTemplateSelector.AddDataTemplate(data, view);

        public List<IDockWindowModule> Modules { get; } = new List<IDockWindowModule>();

        /// <summary>The window's view models (its bookmarks and panels) by name.</summary>
        public DalbeBex.Collections.StoreViewModels StoreViewModels { get; } = new DalbeBex.Collections.StoreViewModels();

        public T GetModule<T>()
        {
            return Modules.OfType<T>().FirstOrDefault();
        }

        public IControl CurrentViewModel
        {
            get => _currentViewModelComponent.CurrentViewModel;
            set => _currentViewModelComponent.CurrentViewModel = value;
        }

        private void CurrentViewModelComponent_CurrentViewModelChanged(object sender, CurrentViewModelViewModelChangedEventArgs e)
        {
            foreach (var module in Modules.OfType<IDockWindowModuleContentChanged>())
                module.OnContentChanged(e.OldValue, e.NewValue);
            RaisePropertyChanged(nameof(CurrentViewModel));
            RefreshModules();
            if (_dockWindow != null)
                RefreshCurrentViewModel();
        }

        /// <summary>
        /// The view model shown now (its maker or the store has initialised it) reads its data and
        /// builds its content, as a save does.
        /// </summary>
        private void RefreshCurrentViewModel()
        {
            if (CurrentViewModel is IControlCommand command)
            {
                command.RefreshData();
                command.RefreshContent();
            }
        }

        protected void RefreshModules()
        {
            foreach (var module in Modules)
                module.Refresh();
        }

        #endregion

        #region IDockWindowController

        bool IDockWindowController.IsBusy => _busyCount > 0;
        void IDockWindowController.BeginIsBusy() { _busyCount++; RaisePropertyChanged("IsBusy"); }
        void IDockWindowController.EndIsBusy() { if (_busyCount > 0) _busyCount--; RaisePropertyChanged("IsBusy"); }

        public ILanguageDict LanguageDict => DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance;

        public IPrincipal CurrentPrincipal => Thread.CurrentPrincipal;

        public string Title
        {
            get => _title;
            set
            {
                if (SetProperty(ref _title, value) && _dockWindow != null)
                    _dockWindow.Title = value;
            }
        }

        public bool IsReadOnly { get => _isReadOnly; set => SetProperty(ref _isReadOnly, value); }

        /// <summary>
        /// "ShowInnerWindow" shows the first value as the inner window; no value closes it.
        /// </summary>
        public virtual void Response(string type, params object[] value)
        {
            if (type == DockWindow.RequestForListOfDocument.ShowInnerWindow)
                InnerWindow = value == null || value.Length == 0 ? null : value[0] as IControl;
        }

        async Task<bool> IDockWindowController.SaveData()
        {
            // The view model shown saves its data; a window whose view models keep none (a note)
            // saves its own.
            if ((CurrentViewModel as IControlDataLoadSave ?? this as IControlDataLoadSave) is IControlDataLoadSave dataLoadSave && !dataLoadSave.IsReadOnly)
            {
                await dataLoadSave.SaveData();
                return true;
            }
            return false;
        }

        public virtual void UpdateDocumentStyle()
        {
            RefreshModules();
        }

        #endregion

        #region IDockWindowContentAction

        /// <summary>
        /// Saves what the window's save button saves, when it has changes to save.
        /// </summary>
        public virtual void Save()
        {
            if (this is IControlerDataLoadSave loadSave)
            {
                if (loadSave.CanSave && loadSave.HasChanges)
                    loadSave.Save();
            }
            else if (GetModule<SaveModule>() is SaveModule saveModule && saveModule.SaveCommand.CanExecute())
                saveModule.SaveCommand.Execute();
        }

        public virtual void AutoSave() => Save();

        #endregion

        #region IControlCommand

        public virtual void Initialize()
        {
            foreach (var module in Modules)
                module.Initialize();
            RefreshModules();
        }

        public virtual void RefreshData()
        {
            if (CurrentViewModel is IControlCommand command)
                command.RefreshData();
        }

        public virtual void RefreshContent()
        {
            if (CurrentViewModel is IControlCommand command)
                command.RefreshContent();
        }

        /// <summary>
        /// Brings the window's modules up to date with the data shown.
        /// </summary>
        protected virtual void RefreshDataInDockWindow()
        {
            RefreshModules();
        }

        #endregion

        #region Window, inner window and closing

        public DockWindow DockWindow => _dockWindow;

        public IDockWindowContent OwnerDockWindow { get; set; }

        public MenuBarModelView TopMenuBar => ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.TopMenu);

        public MenuBarModelView BottomMenuBar => ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.BottomMenu);

        public event EventHandler<EventCloseInnerWindowArgs> CloseInnerWindow;

        private IControl _innerWindow;
        public IControl InnerWindow
        {
            get => _dockWindow != null ? _dockWindow.InnerWindow : _innerWindow;
            set
            {
                _innerWindow = value;
                if (_dockWindow != null)
                    _dockWindow.InnerWindow = value;
                RaisePropertyChanged(nameof(InnerWindow));
            }
        }

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            if (_dockWindow != parentOfContent)
            {
                if (_dockWindow != null)
                {
                    _dockWindow.OnClosing -= DockWindow_OnClosing;
                    _dockWindow.CloseInnerWindow -= DockWindow_CloseInnerWindow;
                }
                _dockWindow = parentOfContent;
                _dockWindow.OnClosing += DockWindow_OnClosing;
                _dockWindow.CloseInnerWindow += DockWindow_CloseInnerWindow;
                if (_title != null && _dockWindow.Title == null)
                    _dockWindow.Title = _title;
                if (_innerWindow != null)
                    _dockWindow.InnerWindow = _innerWindow;
                var shown = CurrentViewModel;
                Initialize();
                // One chosen before the window existed is refreshed now that it is shown.
                if (CurrentViewModel == shown)
                    RefreshCurrentViewModel();
            }

            return new View.DockWindowControllerView { DataContext = this };
        }

        private void DockWindow_CloseInnerWindow(object sender, EventCloseInnerWindowArgs e)
        {
            CloseInnerWindow?.Invoke(this, e);
        }

        public MessageBoxVM ShowMessageBox(string title, string text, MessageBoxButton buttons, EventHandler<MessageBoxResultReturn> eventHandler = null)
        {
            var messageBox = new MessageBoxVM(text, title, buttons) { Parameter = _dockWindow };
            messageBox.ButtonAction += (sender, e) => InnerWindow = null;
            if (eventHandler != null)
                messageBox.ButtonAction += eventHandler;
            InnerWindow = messageBox;
            return messageBox;
        }

        public void InnerWindowClose()
        {
            InnerWindow = null;
        }

        public Window GetWindow()
        {
            return _dockWindow?.GetWindow();
        }

        /// <summary>
        /// A new dock window showing this controller, named by the given name or else by the controller's type name.
        /// </summary>
        public DockWindow CreateDockWindow(string name = null)
        {
            return new DockWindow(this, Title, name ?? GetType().Name);
        }

        public void CloseContent()
        {
            _dockWindow?.Close(this);
        }

        /// <summary>
        /// Asked by the DockWindow before it closes; a handler cancels or hands back content to show.
        /// </summary>
        protected virtual void DockWindow_OnClosing(object sender, DockWindowClosingArgs e)
        {
            DockWindow_OnClosing(sender, (CancelEventArgs)e);
            if (!e.Cancel && e.CancelConent == null)
                DockWindowClosed();
        }

        /// <summary>
        /// The view model shown now is asked to cancel its editing before the window closes.
        /// </summary>
        protected virtual void DockWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (CurrentViewModel is IControlContentEvent contentEvent)
                contentEvent.Cancel();
        }

        /// <summary>
        /// Called once the window has agreed to close.
        /// </summary>
        protected virtual void DockWindowClosed()
        {
        }

        /// <summary>
        /// The controller of the DockWindow that holds element, or null.
        /// </summary>
        public static IDockWindowController FindParentDockWindowController(DependencyObject element)
        {
            while (element != null)
            {
                if (element is DockWindow dockWindow && dockWindow.Content is IDockWindowController dockWindowController)
                    return dockWindowController;
                if (element is FrameworkElement fe && fe.DataContext is IDockWindowController controller)
                    return controller;
                element = (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        #endregion
    }
}
