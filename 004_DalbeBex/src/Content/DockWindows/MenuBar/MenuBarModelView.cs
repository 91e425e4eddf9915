/*
 * View model for a menu bar split into left, center and right item lists. Each list is kept
 * privately as an ObservableCollection and exposed through a read-only wrapper built once in the
 * constructor, so outside code changes items only through AddItem, RemoveItem and Clear. Each of
 * those methods updates the matching list, raises a property change for its wrapper and recomputes
 * IsEmpty. The dock side chosen at construction decides which of two static identity keys the bar
 * registers under, and the modules use that key to look it up.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using Prism.Mvvm;

namespace DalbeBex.Content.DockWindows.MenuBar
{
    public class MenuBarModelView:KComponent
    {
        /// <summary>
        /// Identity keys are formed from the class name and a Dock value. The modules pass TopMenu
        /// to the components manager to find the top bar.
        /// </summary>
        public static readonly string TopMenu = $"{nameof(MenuBarModelView)}{System.Windows.Controls.Dock.Top}";
        public static readonly string BottomMenu = $"{nameof(MenuBarModelView)}{System.Windows.Controls.Dock.Bottom}";

        private readonly ObservableCollection<IMenuBarItem> menuLeft = new ObservableCollection<IMenuBarItem>();
        private readonly ObservableCollection<IMenuBarItem> menuCenter = new ObservableCollection<IMenuBarItem>();
        private readonly ObservableCollection<IMenuBarItem> menuRight = new ObservableCollection<IMenuBarItem>();
        private bool showEmpty;
        /// <summary>
        /// Starts true because all three lists start empty. Only AddItem, RemoveItem and Clear
        /// change it.
        /// </summary>
        private bool isEmpty = true;

        public ReadOnlyObservableCollection<IMenuBarItem> MenuItemsLeft { get; }

        public ReadOnlyObservableCollection<IMenuBarItem> MenuItemsCenter { get; }

        public ReadOnlyObservableCollection<IMenuBarItem> MenuItemsRight { get; }

        public bool ShowEmpty
        {
            get => this.showEmpty;
            set
            {
                if (this.showEmpty == value)
                {
                    return;
                }
                SetProperty(ref this.showEmpty, value);
            }
        }

        public bool IsEmpty
        {
            get => this.isEmpty;
            private set
            {
                if (isEmpty == value)
                {
                    return;
                }
                SetProperty(ref this.isEmpty, value);
            }
        }

        /// <summary>
        /// Parameterless construction gives a top-docked bar.
        /// </summary>
        public MenuBarModelView() : this(System.Windows.Controls.Dock.Top)
        {
        }

        /// <summary>
        /// The dock value is handed to the base constructor as its integer value and also stored in
        /// DockPossition.
        /// </summary>
        public MenuBarModelView(System.Windows.Controls.Dock dock) : base((int)dock)
        {
            this.MenuItemsLeft = new ReadOnlyObservableCollection<IMenuBarItem>(this.menuLeft);
            this.MenuItemsCenter = new ReadOnlyObservableCollection<IMenuBarItem>(this.menuCenter);
            this.MenuItemsRight = new ReadOnlyObservableCollection<IMenuBarItem>(this.menuRight);
            this.DockPossition = dock;
            // Left, Top and Right all register under TopMenu, so only a Bottom bar gets
            // BottomMenu.
            switch (dock)
            {
                case System.Windows.Controls.Dock.Left:
                case System.Windows.Controls.Dock.Top:
                case System.Windows.Controls.Dock.Right:
                    this.SetIdentity(TopMenu);
                    break;
                case System.Windows.Controls.Dock.Bottom:
                    this.SetIdentity(BottomMenu);
                    break;
            }
        }

        /// <summary>
        /// Items go to the center list unless a position is given. No Contains check is made here,
        /// so the same item can be added more than once. A position outside the three cases adds
        /// nothing but still sets IsEmpty to false.
        /// </summary>
        public void AddItem(IMenuBarItem control, MenuPositionEnum position = MenuPositionEnum.Center)
        {
            switch (position)
            {
                case MenuPositionEnum.Left:
                    this.menuLeft.Add(control);
                    this.RaisePropertyChanged(nameof(this.MenuItemsLeft));
                    break;
                case MenuPositionEnum.Center:
                    this.menuCenter.Add(control);
                    this.RaisePropertyChanged(nameof(this.MenuItemsCenter));
                    break;
                case MenuPositionEnum.Right:
                    this.menuRight.Add(control);
                    this.RaisePropertyChanged(nameof(this.MenuItemsRight));
                    break;
            }

            IsEmpty = false;
        }

        /// <summary>
        /// Checks every list and removes the item from each one that holds it. Remove takes only
        /// the first occurrence in each list. IsEmpty is then derived from all three lists, even
        /// when the item was not present anywhere.
        /// </summary>
        public void RemoveItem(IMenuBarItem control)
        {
            if (this.menuLeft.Contains(control))
            {
                this.menuLeft.Remove(control);
                this.RaisePropertyChanged(nameof(this.MenuItemsLeft));
            }

            if (this.menuCenter.Contains(control))
            {
                this.menuCenter.Remove(control);
                this.RaisePropertyChanged(nameof(this.MenuItemsCenter));
            }

            if (this.menuRight.Contains(control))
            {
                this.menuRight.Remove(control);
                this.RaisePropertyChanged(nameof(this.MenuItemsRight));
            }

            IsEmpty = !this.menuLeft.Any() && !this.menuCenter.Any() && !this.menuRight.Any();

        }

        /// <summary>
        /// After all lists are emptied, the recomputation always yields true, because each list is
        /// known to be empty.
        /// </summary>
        public void Clear()
        {
            this.menuLeft.Clear();
            this.menuCenter.Clear();
            this.menuRight.Clear();
            this.RaisePropertyChanged(nameof(this.MenuItemsLeft));
            this.RaisePropertyChanged(nameof(this.MenuItemsCenter));
            this.RaisePropertyChanged(nameof(this.MenuItemsRight));
            IsEmpty = !this.menuLeft.Any() && !this.menuCenter.Any() && !this.menuRight.Any();
        }
    }
}
