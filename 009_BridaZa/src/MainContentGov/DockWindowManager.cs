/*
 * Keeps the list of dock windows, mirrors each one as a tab in a TabsList taskbar, and shows the
 * active docked window inside a single Border. Selecting a tab leads to ShowAndActivateDockWindow,
 * which places the window in the border and moves the activate and deactivate calls. Closing runs
 * from DockWindow.Close into NotifyDockWindowClose, which removes the tab and fills the border
 * with the nearest other docked window, or with the border's original child when none is left. The
 * maximized state is read and set through a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpClasses.Controls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace BridaZa.MainContentGov
{
    public class DockWindowManager
    {
        private TabsList _tabsTaskbarRef;
        private UIElement _mainWindowBackground;
        private Border _innerWindowPlaceRef;
        private InnerWindowMaximizedFun _innerWindowMaximizedFun;
        private List<DockWindow> dockWindowsList = new List<DockWindow>();
        
        public DockWindow ActiveDockWindow
        {
            // Follows the taskbar's selection, not the dockWindowsList order.
            get { return (DockWindow)_tabsTaskbarRef.SelectedTabObject; }
        }

        public int DockWindowCount
        {
            get { return this.dockWindowsList.Count; }
        }


        public List<DockWindow> DockWindowList
        {
            get { return this.dockWindowsList; }
        }

        /// <summary>
        /// The border's child at construction is kept as the background shown when no docked window
        /// is left.
        /// </summary>
        public DockWindowManager(TabsList tabsTaskbarRef, Border innerWindowPlaceRef, InnerWindowMaximizedFun innerWindowMaximizedFun)
        {
            this._tabsTaskbarRef = tabsTaskbarRef;
            this._innerWindowPlaceRef = innerWindowPlaceRef;
            this._innerWindowMaximizedFun = innerWindowMaximizedFun;
            this._mainWindowBackground = innerWindowPlaceRef.Child;
            _tabsTaskbarRef.OnTabChanged += new EventHandler<TabListTabChangedEventArgs>(tabsTaskbar_OnTabChanged);
        }

        void tabsTaskbar_OnTabChanged(object sender, TabListTabChangedEventArgs e)
        {
            this.ShowAndActivateDockWindow((DockWindow)(e.SelectedTab.TabObject));
        }

        /// <summary>
        /// When the window's tab is already selected, prevActive stays null and no window is
        /// deactivated. The previous window is deactivated before the new one is activated.
        /// </summary>
        public void ShowAndActivateDockWindow(DockWindow dockWindow)
        {
            DockWindow prevActive = null; 

            if (_tabsTaskbarRef.SelectedTabObject != dockWindow)
            {
                prevActive = _tabsTaskbarRef.SelectedTabObject as DockWindow;
                _tabsTaskbarRef.SelectTabByObject(dockWindow, false);
            }

            if (dockWindow.IsDocked)
            { _innerWindowPlaceRef.Child = dockWindow; }

            if (prevActive != null)
                prevActive.OnContentDeactivate();

            if (dockWindow != null)
                dockWindow.OnContentActivate();
        }

        public void AddDockWindow(DockWindow dockWindow)
        {
            // A window already in the list is ignored, so adding twice creates no second tab.
            if(dockWindowsList.IndexOf(dockWindow) == -1)
            {
                dockWindowsList.Add(dockWindow);
                dockWindow.I_am_your_slave_and_I_set_you_as_my_lord(this);
                TabsListTab tabLVM =_tabsTaskbarRef.AddTab(dockWindow.TaskbarTitle, dockWindow, TabsListTabMode.Select);
                tabLVM.MouseDown += taskbarButton_MouseDown;
                tabLVM.MouseUp += taskbarButton_MouseUp;
            }
        }

        private TabsListTab tabPressed;

        /// <summary>
        /// A middle click closes a tab only when press and release hit the same tab; this remembers
        /// the pressed one.
        /// </summary>
        void taskbarButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.ChangedButton == MouseButton.Middle)
            {
                tabPressed = (TabsListTab)sender;
            }
        }
        void taskbarButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if(e.ChangedButton == MouseButton.Middle)
            {
                TabsListTab clickedTab = (TabsListTab)sender;
                if(clickedTab == tabPressed)
                {
                    ((DockWindow)clickedTab.TabObject).Close(this);
                }
            }
            // Cleared on every release, so pressing on one tab and releasing on another closes
            // nothing.
            tabPressed = null;
        }

        private void RemoveTaskbarWindow(DockWindow dockWindow)
        {
            // Read before the tab is removed, since afterwards the selection no longer points at
            // this window.
            bool wasActive = _tabsTaskbarRef.SelectedTabObject == dockWindow;
            DockWindow newInnerWindow = null;
            if (_innerWindowPlaceRef.Child == dockWindow)
            {
                // Must run before RemoveTabsWitchObject, because the replacement search starts
                // from this window's tab index.
                newInnerWindow = RemoveCurrentInnerWindowAndReplace();
            }
            dockWindowsList.RemoveAll(x => x == dockWindow);
            _tabsTaskbarRef.RemoveTabsWitchObject(dockWindow);
            // The replacement is only activated when the closed window was the active one and was
            // docked.
            if (wasActive && (newInnerWindow != null))
            {
                if (dockWindow.IsDocked)
                    ShowAndActivateDockWindow(newInnerWindow);
            }
        }

        /// <summary>
        /// Searches forward from tabIndexFrom, then backward. With tabs A (docked), B (floating), C
        /// (omitted), D (docked) and a start of 2, D is found; without D, the backward pass skips B
        /// and returns A.
        /// </summary>
        private DockWindow FindDockedDockWindowForInnerWindow(int tabIndexFrom, DockWindow omitDW)
        {
            for (int i = tabIndexFrom; i < _tabsTaskbarRef.TabsCount; i++)
            {
                DockWindow dw = (DockWindow)_tabsTaskbarRef.GetTabObjectAt(i);
                if (dw != omitDW)
                    if (dw.IsDocked == true)
                        return dw;
            }
            for (int i = tabIndexFrom - 1; i >= 0; i--)
            {
                DockWindow dw = (DockWindow)_tabsTaskbarRef.GetTabObjectAt(i);
                if (dw != omitDW)
                    if (dw.IsDocked == true)
                        return dw;
            }
            return null;
        }

        private DockWindow RemoveCurrentInnerWindowAndReplace()
        {
            //Aktualne okno podmieniamy inny okienkiem zadokowanym gdy takowe znajdziemy
            DockWindow currentInnerDW = (DockWindow)_innerWindowPlaceRef.Child;
            if (currentInnerDW == null) return null;
            int tabIndex = _tabsTaskbarRef.FindTabIndexByObject(currentInnerDW);
            DockWindow newDW2inner = FindDockedDockWindowForInnerWindow(tabIndex, currentInnerDW);
            if (newDW2inner != null)
            {
                _innerWindowPlaceRef.Child = newDW2inner;
            }
            else
            {
                // No docked window remains, so the original background is restored.
                _innerWindowPlaceRef.Child = _mainWindowBackground;
            }
            return newDW2inner;
        }

        internal void NotifyDockWindowClose(DockWindow dockWindow)
        {
            RemoveTaskbarWindow(dockWindow);
            if (dockWindow.IsDocked)
            {
                // The delegate's result for null is taken as the maximized state; closing a docked
                // window while maximized restores normal size.
                if (_innerWindowMaximizedFun(null))
                {
                    //Aktualne wewn. okienko jest zmaksymalizowane - przywócił do normalnego stanu podczas zamykania
                    _innerWindowMaximizedFun(false);
                }
            }
        }

        internal void NotifyDockWindowMaximize(DockWindow dockWindow)
        {
            if (dockWindow.IsDocked)
            {
                // Toggles: the current state read with null is negated and written back. Floating
                // windows do not affect it.
                _innerWindowMaximizedFun(!_innerWindowMaximizedFun(null));
            }
        }

        internal void NotifyDockWindowMinimize(DockWindow dockWindow)
        {
        }

        #region Taskbar

        internal void NotifyDockWindowTitleChanged(DockWindow dockWindow)
        {
            // Windows without a tab are ignored.
            TabsListTab tabLVM = _tabsTaskbarRef.FindTabByObject(dockWindow);
            if (tabLVM != null)
            { tabLVM.Caption = dockWindow.TaskbarTitle; }
        }

        internal void NotifyDockWindowContentChanged(DockWindow dockWindow, bool blinking)
        {
            // Blinking is always switched on, but switched off only for a tab that is not the
            // active one.
            TabsListTab tabLVM = _tabsTaskbarRef.FindTabByObject(dockWindow);
            if (tabLVM != null)
                if (tabLVM != _tabsTaskbarRef.FindTabByObject(this.ActiveDockWindow) | blinking)
                { tabLVM.IsBlinking = blinking; }
        }

        #endregion

    }
}
