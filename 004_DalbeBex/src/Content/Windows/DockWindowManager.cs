using DalbeBex.Controls;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using DalbeBex.Content.DockWindows;
using System.Windows.Input;
using System.Windows;

namespace DalbeBex.Content.Windows
{
    //  DockWindowManagerClass
    //  Main class for managing KWindow dock windows
    public class DockWindowManager
    {
        private TabsList _tabsTaskbarRef;
        private readonly UIElement _mainWindowBackground;
        private Border _innerWindowPlaceRef;
        private readonly InnerWindowMaximizedFun _innerWindowMaximizedFun;

        /// <summary>
        /// Set on middle-button down and cleared on every button up, so a close needs both down and
        /// up on the same tab.
        /// </summary>
        private TabsListTab tabPressed = null;

        //  List of all DockWindows.
        private List<DockWindow> dockWindowsList = new List<DockWindow>();

        //  Current ActiveDockWindow
        public DockWindow ActiveDockWindow { get => (DockWindow)_tabsTaskbarRef.SelectedTabObject; }

        //  Number of managed DockWindows.
        public int DockWindowCount { get { return dockWindowsList.Count; } }

        //  List of managed DockWindows.
        public List<DockWindow> DockWindowList { get => dockWindowsList; }

        //  Constructor
        public DockWindowManager(TabsList tabsTaskbarRef, Border innerWindowPlaceRef, InnerWindowMaximizedFun innerWindowMaximizedFun)
        {
            _tabsTaskbarRef = tabsTaskbarRef;
            _innerWindowPlaceRef = innerWindowPlaceRef;
            _innerWindowMaximizedFun = innerWindowMaximizedFun;
            // The border's original child is kept as the fallback shown when no docked window
            // remains to fill the area.
            _mainWindowBackground = innerWindowPlaceRef.Child;

            _tabsTaskbarRef.OnTabChanged += TabsTaskbar_OnTabChanged;
        }

        //  Event for TabChanged in taskbar
        private void TabsTaskbar_OnTabChanged(object sender, TabListTabChangedEventArgs e)
        {
            ShowAndActivateDockWindow((DockWindow)e.SelectedTab.TabObject);
        }

        //  PUBLIC - Do this function when selecting a DockWindow window,
        //  such as from a hamburger menu.
        public void ShowAndActivateDockWindow(string name)
        {
            DockWindow d = dockWindowsList.Find(w => w.Name == name);
            if (d != null)
                ShowAndActivateDockWindow(d);
        }

        //  INTERNAL - Do this function when selecting an InnerWindow window
        public void ShowAndActivateDockWindow(DockWindow dockWindow)
        {
            DockWindow oldInnerWindow = null;

            // Passing false to SelectTabByObject, together with this check, is what keeps the
            // tab-changed handler from calling back into this method.
            if (_tabsTaskbarRef.SelectedTabObject != dockWindow)   //  select window tab, if it isn't already
                _tabsTaskbarRef.SelectTabByObject(dockWindow, false);

            if (dockWindow.IsDocked)
            {   //  inner window
                // Only a different window is deactivated; reselecting the window already shown
                // must not deactivate it.
                if (_innerWindowPlaceRef.Child != dockWindow)
                    oldInnerWindow = _innerWindowPlaceRef.Child as DockWindow;

                _innerWindowPlaceRef.Child = dockWindow;
            }

            if (oldInnerWindow != null)
                oldInnerWindow.OnContentDeactivate();

            // A floating window is activated too, but it never replaces the docked area.
            if (dockWindow != null)
                dockWindow.OnContentActivate();
        }

        //  Add a DockWindow
        public void AddDockWindow(DockWindow dockWindow)
        {
            // A window already in the list is ignored, so it never gets a second tab or a second
            // set of mouse handlers.
            if (dockWindowsList.IndexOf(dockWindow) == -1)
            {
                dockWindowsList.Add(dockWindow);   //  add to a list
                // The window is told its manager here, before its tab exists.
                dockWindow.I_am_your_slave_and_I_set_you_as_my_lord(this);

                var tab = _tabsTaskbarRef.AddTab(dockWindow.TaskbarTitle, dockWindow, TabsListTabMode.Select);
                tab.MouseDown += TaskbarButton_MouseDown;
                tab.MouseUp += TaskbarButton_MouseUp;
            }
        }

        private void TaskbarButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                var tab = (TabsListTab)sender;
                // A tab that is no longer in the tab list cannot start a middle-click close.
                if (tab.Parent != null)
                    tabPressed = tab;
            }
        }
        private void TaskbarButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                var tab = (TabsListTab)sender;
                
                if (tab == tabPressed)
                {
                    ((DockWindow)tab.TabObject).Close(this);
                }

            }

            tabPressed = null;
        }

        //  Remove a DockWindow from a TaskbarList
        private void RemoveTaskbarWindow(DockWindow dockWindow)
        {
            // Read before the tab is removed, because removing the tab may change the selection.
            bool removeInnerWindow = _tabsTaskbarRef.SelectedTabObject == dockWindow;
            DockWindow newInnerWindow = null;

            //  Am I removing the current dock window?
            if (_innerWindowPlaceRef.Child == dockWindow)
            {
                // The replacement must be found while the closing window's tab still exists,
                // because its tab index is the starting point of the search.
                newInnerWindow = RemoveCurrentInnerWindowAndReplace();
            }

            //  Remove from list
            dockWindowsList.RemoveAll(x => x == dockWindow);

            //  Remove from taskbar
            _tabsTaskbarRef.RemoveTabsWitchObject(dockWindow);

            // The replacement is only activated when the closing window was both selected and
            // docked; otherwise the area just shows it without activation.
            if (removeInnerWindow && newInnerWindow != null && dockWindow.IsDocked)
                ShowAndActivateDockWindow(newInnerWindow);
        }

        /// <summary>
        /// First searches rightward from tabIndexFrom, then leftward. For example, with tabs 0..4
        /// and index 2 it tries 2,3,4, then 1,0. Returns null when no other docked window exists.
        /// </summary>
        private DockWindow FindDockedDockWindowForInnerWindow(int tabIndexFrom, DockWindow omitDW)
        {
            for (int i = tabIndexFrom; i < _tabsTaskbarRef.TabsCount; i++)
            {
                DockWindow dw = (DockWindow)_tabsTaskbarRef.GetTabObjectAt(i);
                if (dw != omitDW && dw.IsDocked)
                    return dw;
            }

            for (int i = tabIndexFrom - 1; i >= 0; i--)
            {
                DockWindow dw = (DockWindow)_tabsTaskbarRef.GetTabObjectAt(i);
                if (dw != omitDW && dw.IsDocked)
                    return dw;
            }

            return null;
        }

        private DockWindow RemoveCurrentInnerWindowAndReplace()
        {
            DockWindow currentInnerWindow = (DockWindow)_innerWindowPlaceRef.Child;
            if (currentInnerWindow == null)
                return null;

            // If the tab is not found and this returns -1, the first loop still scans from index 0
            // upward, and the second loop does not run.
            int currentInnerTIndex = _tabsTaskbarRef.FindTabIndexByObject(currentInnerWindow);

            DockWindow newWindow = FindDockedDockWindowForInnerWindow(currentInnerTIndex, currentInnerWindow);

            if (newWindow != null)
                _innerWindowPlaceRef.Child = newWindow;
            else
                _innerWindowPlaceRef.Child = _mainWindowBackground;

            return newWindow;
        }

        //  METHODS FOR CALL FROM DOCK WINDOW

        //  CALLED BY DOCKWINDOW, DO NOT CALL DIRECTLY!!!
        //  this is called when window is closing
        //  it will remove window form taskbar and prepare new taskbar window
        internal void NotifyDockWindowClose(DockWindow dockWindow)
        {
            RemoveTaskbarWindow(dockWindow);

            if (dockWindow.IsDocked)
            {
                //  maximized InnerWindow is open?
                if (_innerWindowMaximizedFun.Invoke(null))
                    _innerWindowMaximizedFun.Invoke(false);
            }
        }

        //  CALLED BY DOCKWINDOW, DO NOT CALL DIRECTLY!!!
        //  this is called when maximized button is clicked
        internal void NotifyDockWindowMaximize(DockWindow dockWindow)
        {
            if (dockWindow.IsDocked)
            {
                // Toggles the view: it reads the current state with null and writes back the
                // opposite.
                _innerWindowMaximizedFun.Invoke(!_innerWindowMaximizedFun.Invoke(null));
            }
        }

        //  CALLED BY DOCKWINDOW, DO NOT CALL DIRECTLY!!!
        //  this is called when minimize button is clicked
        internal void NotifyDockWindowMinimize(DockWindow dockWindow)
        {
        }

        //  CALLED BY DOCKWINDOW, DO NOT CALL DIRECTLY!!!
        //  this is called when DockWindow title is changed
        internal void NotifyDockWindowTitleChanged(DockWindow dockWindow)
        {
            //  title changed, I must synchronize the taskbar
            TabsListTab dwt = _tabsTaskbarRef.FindTabByObject(dockWindow);
            if (dwt != null)
                dwt.Caption = dockWindow.TaskbarTitle;
        }

        internal void NotifyDockWindowContentChanged(DockWindow dockWindow, bool blinking)
        {
            TabsListTab dwt = _tabsTaskbarRef.FindTabByObject(dockWindow);

            // The non-short-circuit | evaluates both sides. Blinking may always be started, but it
            // is only stopped or changed on tabs other than the active window's.
            if (dwt != null && (dwt != _tabsTaskbarRef.FindTabByObject(ActiveDockWindow) | blinking))    //  change only taskbar not self
            {
                dwt.IsBlinking = blinking;
            }
        }


    }


}
