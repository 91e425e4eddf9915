/*
 * A right-docked panel of closable messages, plus a menu check box that shows or hides it. Each
 * HelperPanelItem raises OnItemClosing from its CloseCommand; the panel then drops the item and,
 * if SaveClose is set, remembers its Identifier so later messages with that identifier are
 * refused. Items are ordered by ItemType, larger values first. HelperCheckBoxMenuProxy keeps its
 * IsChecked and IsEnabled in step with the panel's ShowComponent and IsEnabled in both directions.
 */
using DalbeBex.Common.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using DalbeBex.Content.DockWindows.Components.HelpersPanelComponent;
using Prism.Commands;
using Prism.Mvvm;

namespace DalbeBex.Content.DockWindows.Components
{
    public class HelperPanelComponent : KComponent
    {

        public ReadOnlyObservableCollection<HelperPanelItem> Messages { get; }
        private ObservableCollection<HelperPanelItem> _items;
        /// <summary>
        /// Order 50 becomes OrderOnScreen; the read-only Messages wraps _items, so outside code
        /// adds and removes only through AddMessage and RemoveMessage.
        /// </summary>
        public HelperPanelComponent() : base(50)
        {
            DockPossition = Dock.Right;
            _items = new ObservableCollection<HelperPanelItem>();
            Messages = new ReadOnlyObservableCollection<HelperPanelItem>(_items);
        }

        public bool AddMessage(HelperPanelItem item)
        {
            // Returns false for null, for an identifier closed earlier with SaveClose, and for an
            // item already present; only accepted items get the closing handler.
            if (item == null || _saveCloseItems.Contains(item.Identifier) || _items.Contains(item))
                return false;

            item.OnItemClosing += OnItemClossing;
            _items.Add(item);

            // Re-sorted with ComparisonItems on every add, so a new item is placed by its type
            // rather than at the end.
            _items.Sort(ComparisonItems);
            return true;
        }

        public bool RemoveMessage(HelperPanelItem item)
        {
            if (item == null || !_items.Contains(item))
                return false;

            // Unlike a close started from the item, removal here never records the identifier, so
            // the same message can be added again later.
            item.OnItemClosing -= OnItemClossing;
            _items.Remove(item);
            return true;
        }
        
        private void OnItemClossing(object sender, EventArgs e)
        {
            if (sender is HelperPanelItem item && Messages.Contains(item))
            {
                item.OnItemClosing -= OnItemClossing;
                _items.Remove(item);

                // Only items with SaveClose set are remembered, and nothing in this class ever
                // clears that list.
                if(item.SaveClose)
                    _saveCloseItems.Add(item.Identifier);
            }
        }

        private int ComparisonItems(HelperPanelItem x, HelperPanelItem y)
        {
            // Returning -1 when x has the larger numeric ItemType puts larger values first: with
            // values 2 and 0, the item with 2 comes before the item with 0.
            var valX = (int) x.ItemType;
            var valY = (int) y.ItemType;

            if (valX > valY)
                return -1;
            else if (valY > valX)
                return 1;

            return 0;
        }
        /// <summary>
        /// Static, so a message closed with SaveClose is refused by every panel instance for the
        /// rest of the process.
        /// </summary>
        static List<string> _saveCloseItems = new List<string>();
    }
}

namespace DalbeBex.Content.DockWindows.Components.HelpersPanelComponent
{
    internal class HelperCheckBoxMenuProxy : DalbeBex.Content.DockWindows.MenuBar.MenuItems.CheckBoxItem
    {
        private HelperPanelComponent _panel;
        /// <summary>
        /// Reads the panel's state once at the start; after that, changes flow both ways through
        /// the handler and the two overrides below.
        /// </summary>
        public HelperCheckBoxMenuProxy(HelperPanelComponent panel)
        {
            _panel = panel;
            _panel.PropertyChanged += Panel_PropertyChanged;

            IsEnabled = _panel.IsEnabled;
            IsChecked = _panel.ShowComponent;

            Content = "Informacje";
        }

        private void Panel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Values are compared before writing so an update coming back from the panel does not
            // set the check box again and loop; KComponent's setters make the same check in the
            // other direction.
            if (e.PropertyName == "ShowComponent")
            {
                if (IsChecked != _panel.ShowComponent)
                    IsChecked = _panel.ShowComponent;
            }

            if (e.PropertyName == "IsEnabled")
            {
                if (IsEnabled != _panel.IsEnabled)
                    IsEnabled = _panel.IsEnabled;
            }
        }

        protected override void OnCheckedChanged()
        {
            base.OnCheckedChanged();
            _panel.ShowComponent = IsChecked;
        }

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            _panel.IsEnabled = IsEnabled;
        }
    }

    public class HelperPanelItem : BindableBase
    {
        public event EventHandler OnItemClosing;

        private HelperPanelItemType _itemType;
        private bool _canClose = true;
        private bool _saveClose = true;
        private string _identifier = string.Empty;
        private MessageBoxVM _message;
        public MessageBoxVM Message
        {
            get => _message;
            set
            {
                if (Equals(_message, value))
                    return;

                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }
        public HelperPanelItemType ItemType => _itemType;
        public string Identifier => _identifier;
        public bool CanClose
        {
            get => _canClose;
            set
            {
                if (_canClose == value)
                {
                    return;
                }
                // The callback makes CloseCommand re-query CanCloseCommand, so a bound close
                // button is enabled or disabled as CanClose changes.
                SetProperty(ref _canClose, value, () =>
                {
                    CloseCommand?.RaiseCanExecuteChanged();
                });

            }
        }
        public bool SaveClose
        {
            get => _saveClose;
            set
            {
                if (_saveClose == value)
                {
                    return;
                }
                SetProperty(ref _saveClose, value);

            }
        }
        public DelegateCommand CloseCommand { get; }
        public HelperPanelItem(HelperPanelItemType itemType, string identifier)
        {
            _identifier = identifier;
            _itemType = itemType;
            CloseCommand = new DelegateCommand(CloseCommandExecute, CanCloseCommand);
        }

        private bool CanCloseCommand()
        {
            return _canClose;
        }

        /// <summary>
        /// Only raises the event; the panel's handler does the removal and the SaveClose
        /// bookkeeping.
        /// </summary>
        private void CloseCommandExecute()
        {
            OnItemClosing?.Invoke(this, new EventArgs());
        }
    }
}
