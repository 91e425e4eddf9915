/*
 * A strip of button tabs held in stackContener. Each tab carries an arbitrary TabObject, which is
 * matched by reference. Tabs in Select mode become the selected tab and get the active style. Tabs
 * in Button mode only raise the OnTabChanging and OnTabChanged events and leave the selection
 * alone. OnTabChanging can cancel a change before any styles are touched. While the control is
 * loaded, a 500 ms timer flashes any non-selected tab whose IsBlinking flag is set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CSharpClasses.Controls
{
    public class TabListTabChangedEventArgs : EventArgs
    {
        public readonly TabsListTab SelectedTab;

        public TabListTabChangedEventArgs(TabsListTab selectedTab)
        {
            this.SelectedTab = selectedTab;
        }

        /// <summary>
        /// Null when the change clears the selection.
        /// </summary>
        public Object TabObject
        {
            get { return SelectedTab == null ? null : SelectedTab.TabObject; }
        }

    }


    /// <summary>
    /// Setting Cancel in an OnTabChanging handler stops the selection change or the button action.
    /// </summary>
    public class TabListTabChangingEventArgs : CancelEventArgs
    {
        public TabsListTab CurrentSelectedTab { get; set; }
        public TabsListTab NewSelectedTab { get; set; }

        public Object CurrentTabObject
        {
            get { return CurrentSelectedTab == null ? null : CurrentSelectedTab.TabObject; }
        }
        public Object NewTabObject
        {
            get { return NewSelectedTab == null ? null : NewSelectedTab.TabObject; }
        }


    }

    /// <summary>
    /// A button that serves as a tab. TabObject identifies it, IsBlinking is read by the blink
    /// timer and cleared when the tab is selected, and Mode picks select or button behaviour.
    /// </summary>
    public class TabsListTab : Button
    {
        public object TabObject;
        public bool IsBlinking;

        public TabsListTab()
            : base()
        {
            this.Mode = TabsListTabMode.Select;
        }

        public string Caption
        {
            // Null when the content is not a string, for example a tab added through the object
            // overload of AddTab.
            get { return this.Content as string; }
            set
            {
                if (this.Caption != value)
                {
                    this.Content = value;
                }
            }
        }


        public TabsListTabMode Mode { get; set; }


    }


    /// <summary>
    /// Interaction logic for TabsList.xaml
    /// </summary>
    public partial class TabsList : UserControl
    {
        private TabsListTab _selectedTab = null;

        private DispatcherTimer _timerBlinking;
        private void ClickOnTab(object sender, RoutedEventArgs e)
        {
            _SelectTab((TabsListTab)sender);
        }
        /// <summary>
        /// Button-mode tabs raise OnTabChanging and then OnTabChanged whatever the value of
        /// raiseEvent, and return without changing the selection. A null tab clears the selection.
        /// </summary>
        private void _SelectTab(TabsListTab tab, Boolean raiseEvent = true)
        {
            //tryb = Button
            if ((tab != null) && (tab.Mode == TabsListTabMode.Button))
            {
                //event - OnTabChanging  >>
                TabListTabChangingEventArgs e = new TabListTabChangingEventArgs() { CurrentSelectedTab = _selectedTab, NewSelectedTab = tab };
                if (OnTabChanging != null)
                    OnTabChanging(this, e);

                if (e.Cancel) //anuluj
                    return;

                //event-4 OnTabChanged  >>
                TabListTabChangedEventArgs e2 = new TabListTabChangedEventArgs(tab);
                if (OnTabChanged != null)
                    OnTabChanged(this, e2);
                return;
            }

            //tryb Selectable
            if (tab != _selectedTab)
            {
                //event - OnTabChanging  >>
                if (raiseEvent && OnTabChanging != null)
                {
                    TabListTabChangingEventArgs e = new TabListTabChangingEventArgs() { CurrentSelectedTab = _selectedTab, NewSelectedTab = tab };
                    OnTabChanging(this, e);
                    if (e.Cancel)
                        return;
                }
            }

            // A tab that is not a child of this list is swapped for the child with the same
            // TabObject. If there is no such child, nothing changes.
            if ((tab != null) && !this.stackContener.Children.Contains(tab))
            {
                tab = FindTabByObject(tab.TabObject);
                if (tab == null)
                    return;
            }


            //event - OnTabChanged  >>
            if (tab != _selectedTab)
            {
                // The previous tab goes back to the normal style before the new one gets the
                // active style.
                if (_selectedTab != null)
                    _selectedTab.Style = (Style)this.Resources["StyleTabButton"];

                _selectedTab = tab;

                if (tab != null)
                {
                    tab.IsBlinking = false;
                    tab.Style = (Style)this.Resources["StyleTabButtonActive"];
                }


                if (raiseEvent && OnTabChanged != null)
                {
                    TabListTabChangedEventArgs e = new TabListTabChangedEventArgs(tab);
                    OnTabChanged(this, e);
                }
            }

        }


        //eventy

        public event EventHandler<TabListTabChangedEventArgs> OnTabChanged;
        public event EventHandler<TabListTabChangingEventArgs> OnTabChanging;



        /// <summary>
        /// Reads and writes the setter inside the shared StyleTabButton style. The getter falls
        /// back to Center when the setter's value is null. The setter only writes while the setter
        /// is not sealed.
        /// </summary>
        public HorizontalAlignment ButtonContentHorizontalAlignment
        {
            get
            {
                Setter csa = CSharpClasses.Common.WPFCommonFunctions.FindSetterInStyle((Style)Resources["StyleTabButton"], Button.HorizontalContentAlignmentProperty);
                if (csa.Value == null)
                    return HorizontalAlignment.Center;
                return (HorizontalAlignment)csa.Value;
            }
            set
            {
                Setter csa = CSharpClasses.Common.WPFCommonFunctions.FindSetterInStyle((Style)Resources["StyleTabButton"], Button.HorizontalContentAlignmentProperty);
                if (csa != null)
                    if (!csa.IsSealed)
                        csa.Value = value;
            }
        }

        public Orientation Orientation
        {
            get { return stackContener.Orientation; }
            set { stackContener.Orientation = value; }
        }

        public TabsListTab SelectedTab
        {
            get { return _selectedTab; }
        }

        public Object SelectedTabObject
        {
            get { return _selectedTab == null ? null : _selectedTab.TabObject; }
        }

        public int TabsCount
        {
            get { return stackContener.Children.Count; }
        }

        /// <summary>
        /// Indexes the children in display order, as FindTabIndexByObject returns them.
        /// </summary>
        public Object GetTabObjectAt(int tabIndex)
        {
            return ((TabsListTab)stackContener.Children[tabIndex]).TabObject;
        }



        //metody

        public TabsList()
        {
            InitializeComponent();
        }

        public TabsListTab AddTab(string caption, Object tabObject = null, TabsListTabMode mode = TabsListTabMode.Select)
        {
            return AddTab((Object)caption, tabObject, mode);
        }

        /// <summary>
        /// The new tab starts with the inactive style and is not selected. Its clicks go through
        /// _SelectTab.
        /// </summary>
        public TabsListTab AddTab(Object content, Object tabObject = null, TabsListTabMode mode = TabsListTabMode.Select)
        {
            TabsListTab tab = new TabsListTab()
            {
                Style = (Style)this.Resources["StyleTabButton"],
                Content = content
            };

            tab.Click += new RoutedEventHandler(this.ClickOnTab);
            tab.TabObject = tabObject;
            tab.Mode = mode;

            stackContener.Children.Add(tab);

            return tab;
        }

        /// <summary>
        /// Selects the first tab whose TabObject is the same reference. It returns true when such a
        /// tab exists, even if a handler then cancels the change.
        /// </summary>
        public Boolean SelectTabByObject(Object tabObject, Boolean raiseEvent = true)
        {
            foreach (TabsListTab tab in stackContener.Children)
            {
                if (tab.TabObject == tabObject)
                {
                    _SelectTab(tab, raiseEvent);
                    return true;
                }
            }
            return false;
        }


        public void SelectTab(TabsListTab tab, Boolean raiseEvent = true)
        {
            // A tab belonging to another container is ignored and the current selection is kept.
            // Null is passed on and clears the selection.
            if ((tab != null) && (tab.Parent != this.stackContener))
                return; //nie znaleziono - ale nie niszczymy obecnego
                
            _SelectTab(tab, raiseEvent);
        }

        public void RemoveTabsWitchObject(Object tabObject)
        {
            //loop backward, removing while looping
            for (int childNum = stackContener.Children.Count - 1; childNum >= 0; childNum--)
            {
                if (((TabsListTab)stackContener.Children[childNum]).TabObject == tabObject)
                    stackContener.Children.RemoveAt(childNum);
            }
        }

        public int FindTabIndexByObject(Object tabObject)
        {
            int index = 0;
            foreach (TabsListTab tab in stackContener.Children)
            {
                if (tab.TabObject == tabObject)
                    return index;

                index++;
            }
            return -1;
        }

        public TabsListTab FindTabByObject(Object tabObject)
        {
            foreach (TabsListTab tab in stackContener.Children)
            {
                if (tab.TabObject == tabObject)
                    return tab;
            }
            return null;
        }

        public void RemoveAllTabs()
        {
            // Clears the selection without raising OnTabChanging or OnTabChanged.
            stackContener.Children.Clear();
            _selectedTab = null;
        }



        //timer do mygania
        private Boolean isBlinking = false;
        /// <summary>
        /// Every tick flips isBlinking. On every other tick, blinking tabs get the blinking style;
        /// otherwise, and for all non-blinking tabs, the normal style is applied. The selected tab
        /// keeps its active style.
        /// </summary>
        private void _timerBlinking_Tick(object sender, EventArgs e)
        {
            isBlinking = !isBlinking;

            foreach (TabsListTab tab in stackContener.Children)
            {
                if (_selectedTab != tab) //bedzie oznaczone jako wybrane z innym kolorem
                {
                    if (!isBlinking && tab.IsBlinking) //wygaszamy
                        tab.Style = (Style)this.Resources["StyleTabButtonActiveBlinking"];
                    else
                        tab.Style = (Style)this.Resources["StyleTabButton"];
                }
            }
        }

        /// <summary>
        /// A new timer is created on each load, so the list blinks again after being reloaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _timerBlinking = new DispatcherTimer();
            _timerBlinking.Interval = new TimeSpan(0, 0, 0, 0, 500);
            _timerBlinking.Tick += new EventHandler(_timerBlinking_Tick);

            _timerBlinking.Start();
        }

        /// <summary>
        /// Detaches the handler and drops the timer, so an unloaded list stops restyling its tabs.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _timerBlinking.Tick -= new EventHandler(_timerBlinking_Tick);
            _timerBlinking.Stop();
            _timerBlinking = null;
        }
    }
}
