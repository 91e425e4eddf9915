/*
 * Connects a helper panel component to its dock window through two links. The first is a checkbox
 * item in the top menu bar. The second is a save command. IsChecked reads and writes the panel's
 * ShowComponent directly, and changes made on the component are forwarded back as IsChecked
 * notifications. Refresh adds or removes the menu item to match the panel's IsEnabled, then
 * re-evaluates the save command. OnContentChanged moves the data-change subscription to each newly
 * shown control, so edits there also re-evaluate whether saving is allowed.
 */
using System.ComponentModel;
using Prism.Commands;
using Prism.Mvvm;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Components.HelpersPanelComponent;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;

namespace DalbeBex.Content.DockWindows.Modules
{
    public class HelperShowModule : BindableBase, IDockWindowModule, IDockWindowModuleContentChanged
    {
        private IDockWindowController controller;

        private object _content;
        private HelperPanelComponent _panelComponent;
        private CheckBoxItem menuBarItem;

        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            private set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public bool IsChecked
        {
            // There is no backing field, so the module and the panel share one visibility state.
            get => _panelComponent.ShowComponent;
            set
            {
                if (IsChecked == value)
                    return;
                _panelComponent.ShowComponent = value;
                this.RaisePropertyChanged();
            }
        }

        public object Content
        {
            get => _content;
            set
            {
                if (Equals(_content, value))
                    return;
                _content = value;
                this.RaisePropertyChanged();
            }
        }

        private DelegateCommand _saveCommand;
        public DelegateCommand SaveCommand
        {
            get => _saveCommand;
            private set
            {
                if (Equals(_saveCommand, value))
                    return;
                _saveCommand = value;
                OnPropertyChanged(nameof(SaveCommand));
            }
        }

        public HelperPanelComponent HelperPanelComponent { get => _panelComponent; }

        public HelperShowModule(IDockWindowController controller, HelperPanelComponent panelComponent)       
        {
            this.controller = controller;
            _panelComponent = panelComponent;
            // This covers ShowComponent changes made on the component itself rather than through
            // IsChecked.
            panelComponent.PropertyChanged += PanelComponent_PropertyChanged;

            Content = "Podpowiedzi";
            // The DelegateCommand calls CanSavePage only when RaiseCanExecuteChanged fires.
            // Refresh, SaveExecute and DataChangesChanged are the triggers.
            SaveCommand = new DelegateCommand(SaveExecute, CanSavePage);
        }

        private void PanelComponent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HelperPanelComponent.ShowComponent))
            {
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        public void Initialize()
        {
        }

        public void Refresh()
        {
            // The menu bar is reachable only through the concrete controller's ComponentsManager.
            // Other controllers skip to the command re-evaluation below.
            if (controller is DockWindowController dwc)
            {
                if (dwc.ComponentsManager.HasComponent(MenuBarModelView.TopMenu) == false)
                    return; //otwarcie okna np. design, menadżer nie ma menut.
                var menuBar = dwc.ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.TopMenu);

                if (_panelComponent.IsEnabled == false)
                {
                    if (menuBar.MenuItemsRight.Contains(menuBarItem) && menuBarItem != null)
                        menuBar.RemoveItem(menuBarItem);
                }
                else
                {
                    // The proxy is created once and reused. Together with the Contains check, this
                    // means repeated Refresh calls add at most one instance to the right section.
                    if (menuBarItem == null)
                        menuBarItem = new HelperCheckBoxMenuProxy(_panelComponent);

                    if (menuBar.MenuItemsRight.Contains(menuBarItem) == false)
                        menuBar.AddItem(menuBarItem, MenuPositionEnum.Right);
                }
            }

            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Can-execute is re-evaluated only after the awaited save finishes, so the button reflects
        /// the state after saving.
        /// </summary>
        private async void SaveExecute()
        {
            await controller.SaveData();
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// When the controller itself holds data, CanDataSave, CheckDataToSave and HasDataChanges
        /// must all be true. For example, pending changes with CheckDataToSave false give false.
        /// The view model is consulted only when the controller lacks the interface.
        /// </summary>
        private bool CanSavePage()
        {
            if (controller is IControlDataLoadSave dataLoadSave)
            {
                if (dataLoadSave.CanDataSave && dataLoadSave.CheckDataToSave())
                {
                    return dataLoadSave.HasDataChanges;
                }
            }
            else if (controller.CurrentViewModel as IControlDataLoadSave is IControlDataLoadSave viewDataLoadSave)
            {
                return viewDataLoadSave.HasDataChanges;
            }

            return false;
        }

        void IDockWindowModuleContentChanged.OnContentChanged(IControl oldControl, IControl newControl)
        {
            // The handler is detached before being attached. If the same control is passed as both
            // old and new, it ends up subscribed exactly once.
            if (oldControl as IControlDataLoadSave is IControlDataLoadSave oldControlData)
            {
                oldControlData.DataChangesChanged -= DataChangesChanged;
            }
            if (newControl as IControlDataLoadSave is IControlDataLoadSave newControlData)
            {
                newControlData.DataChangesChanged += DataChangesChanged;
            }
        }

        private void DataChangesChanged(object sender) => SaveCommand.RaiseCanExecuteChanged();

    }
}
