/*
 * Shows a scrollable strip of clickable tabs, laid out horizontally or vertically, where each tab
 * carries an arbitrary TabObject that callers use to find, select and remove it. Clicks on a tab
 * go to _SelectTab, and clicks on its close button raise OnClosing. The public selection methods
 * also go through _SelectTab, which raises the cancellable OnTabChanging and then OnTabChanged,
 * and swaps tab styles between the plain and Active resource keys for the current orientation. A
 * 500 ms DispatcherTimer is created on Loaded and dropped on Unloaded; it alternates the style of
 * blinking, unselected tabs and stops itself when no tab blinks. The children of stackContener are
 * cast to TabsListTab throughout, so the panel must hold only tabs created by AddTab.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

using DalbeBex.Common;
using DalbeBex.Controls.AttachedDependencyProperties;
using DalbeBex.Content.DockWindows;

namespace DalbeBex.Controls
{
  /// <summary>
  /// Logika interakcji dla klasy TabsList.xaml
  /// </summary>
  public partial class TabsList : UserControl, Interface.ITabsKartyBadania
  {
    /// <summary>
    /// Wewnêtrzne przechowywanie klucza w³aœciwoœci zale¿noœciowej SelectedTab
    /// </summary>
    static readonly DependencyPropertyKey _selectedTabKey =
      DependencyProperty.RegisterReadOnly("SelectedTab", typeof(TabsListTab),
      typeof(TabsList), new FrameworkPropertyMetadata());

    /// <summary>
    /// Zale¿noœciowa informacja o w³aœciwoœci aktualnie wybranej karty
    /// </summary>
    public static readonly DependencyProperty SelectedTabProperty =
      _selectedTabKey.DependencyProperty;
    //===================================================================================
    /// <summary>
    /// Wartoœæ w³aœciwoœci zale¿noœciowej SelectedTabProperty
    /// </summary>
    public TabsListTab SelectedTab
    {
      get { return (TabsListTab)GetValue(SelectedTabProperty); }
      // The private setter writes through the read-only key, so outside code can only read
      // SelectedTab; it changes only in _SelectTab or RemoveAllTabs.
      private set { SetValue(_selectedTabKey, value); }
    }
    //===================================================================================
    /// <summary>
    /// Zdarzenie wywo³ywane, kiedy u¿ytkownik zamyka zak³adkê
    /// </summary>
    public event EventHandler<TabListTabClosingEventArgs> OnClosing;
    /// <summary>
    /// Zdarzenie wywo³ywane po przejœciu na inn¹ zak³adkê
    /// </summary>
    public event EventHandler<TabListTabChangedEventArgs> OnTabChanged;
    /// <summary>
    /// Zdarzenie wywo³ywane, kiedy u¿ytkownik klika zak³adkê, a nastêpnie
    /// jeœli poprzed zda³o sprawdzenia, wykonuje przejœcie na odpowiedni¹ zak³adkê
    /// </summary>
    public event EventHandler<TabListTabChangingEventArgs> OnTabChanging;
    //===================================================================================
    void ClickOnTab(object sender, RoutedEventArgs e)
    {
      // Every click on a tab takes the full selection path, with events raised by default.
      this._SelectTab((TabsListTab)sender);
    }
    //===================================================================================
    void ClickOnClose(object sender, RoutedEventArgs e)
    {
      // This handler is attached to the tab's close button, so sender is normally that Button, and
      // the owning tab is found by walking up the visual tree.
      TabsListTab tabUsun;
      if (sender is TabsListTab)
        tabUsun = (TabsListTab)sender;
      else
        tabUsun = Common.WPFCommonFunctions.FindVisualParent<TabsListTab>(sender as System.Windows.Controls.Button);

      // When no enclosing tab is found the click is ignored. Closing only raises OnClosing;
      // nothing here removes the tab.
      if (tabUsun != null)
      {
        this.OnClosing?.Invoke(this, new TabListTabClosingEventArgs(tabUsun));
      }
    }
    //===================================================================================
    void _SelectTab(TabsListTab tab, bool raiseEvent = true)
    {
      // Tabs in RaiseChangeEvents mode only announce a change. OnTabChanging may cancel it;
      // otherwise OnTabChanged is raised, but SelectedTab and the styles stay untouched and
      // raiseEvent is ignored. This path runs even when the tab is already selected.
      if (tab != null && tab.Mode == TabsListTabMode.RaiseChangeEvents)
      {
        TabListTabChangingEventArgs ea = new TabListTabChangingEventArgs();
        ea.CurrentSelectedTab = SelectedTab;
        ea.NewSelectedTab = tab;
        OnTabChanging?.Invoke(this, ea);
        if (ea.Cancel)
          return;

        TabListTabChangedEventArgs me = new TabListTabChangedEventArgs(tab);
        OnTabChanged?.Invoke(this, me);
      }
      else
      {
        // Any other tab, or null (which clears the selection), gets a cancellable OnTabChanging
        // only when it differs from the current selection and raiseEvent is true.
        if (tab != SelectedTab)
        {
          if (raiseEvent && OnTabChanging != null)
          {
            TabListTabChangingEventArgs ea = new TabListTabChangingEventArgs();
            ea.CurrentSelectedTab = SelectedTab;
            ea.NewSelectedTab = tab;
            OnTabChanging(this, ea);
            if (ea.Cancel)
              return;
          }
        }

        // A tab not in this list is swapped for the tab here that carries the same TabObject, and
        // selection stops if there is none. OnTabChanging above was already raised with the
        // original tab.
        if (tab != null && !stackContener.Children.Contains(tab))
        {
          tab = FindTabByObject(tab.TabObject);
          if (tab == null)
            return;
        }

        if (tab != SelectedTab)
        {
          // The previously selected tab gets the plain style for the current orientation back. The
          // new tab stops blinking and gets the Active style.
          if (SelectedTab != null)
          {
            if (Orientation == Orientation.Vertical)
              SelectedTab.SetResourceReference(StyleProperty, "StyleTabButton.Bookmarks");
            else
            SelectedTab.SetResourceReference(StyleProperty, "StyleTabButton.WindowsTab");
          }
          SelectedTab = tab;
          if (tab != null)
          {
            tab.IsBlinking = false;
            if (Orientation == Orientation.Vertical)
              tab.SetResourceReference(StyleProperty, "StyleTabButton.Bookmarks.Active");
            else
            tab.SetResourceReference(StyleProperty, "StyleTabButton.WindowsTab.Active");
            // Scrolling into view is queued at Input priority, which runs after layout and render
            // work already queued, so the tab is measured with its new style first.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
              tab.BringIntoView();
            }));
          }
          // OnTabChanged carries the newly selected tab, which is null when the selection was
          // cleared.
          if (raiseEvent && OnTabChanged != null)
          {
            TabListTabChangedEventArgs ea = new TabListTabChangedEventArgs(tab);
            OnTabChanged(this, ea);
          }
        }
      }
    }
    //===================================================================================
    bool isBlinkingStyle = false;
    DispatcherTimer _timerBlinking;
    void _timerBlinking_Tick(object sender, EventArgs e)
    {
      // The selected tab is skipped so it keeps its Active style. Every other tab is restyled on
      // each tick, whether it blinks or not.
      isBlinkingStyle = !isBlinkingStyle;
      bool anyBlinking = false;
      foreach (TabsListTab tab in stackContener.Children)
      {
        if (SelectedTab != tab)
        {
          if (tab.IsBlinking && isBlinkingStyle)
          {
            if (Orientation == Orientation.Vertical)
              tab.SetResourceReference(StyleProperty, "StyleTabButton.Bookmarks.ActiveBlinking");
            else
              tab.SetResourceReference(StyleProperty, "StyleTabButton.WindowsTab.ActiveBlinking");
          }
          else
          {
            if (Orientation == Orientation.Vertical)
              tab.SetResourceReference(StyleProperty, "StyleTabButton.Bookmarks");
            else
              tab.SetResourceReference(StyleProperty, "StyleTabButton.WindowsTab");
          }
        }

        if (tab.IsBlinking)
          anyBlinking = true;
      }
      // Once no tab blinks, the timer disables itself until NotifyTabIsBlinkingChanged enables it
      // again.
      if (!anyBlinking)
      {
        if (_timerBlinking != null)
        {
          _timerBlinking.IsEnabled = false;
        }
      }
    }
    //===================================================================================
    internal void NotifyTabIsBlinkingChanged(TabsListTab tab)
    {
      // Does nothing before Loaded or after Unloaded, when there is no timer. The timer is enabled
      // when this tab starts blinking, and disabled only when this tab stops and no other tab
      // still blinks. For example, with two blinking tabs, stopping one returns early inside the
      // loop and the timer keeps running.
      if (_timerBlinking != null)
      {
        if (tab.IsBlinking != _timerBlinking.IsEnabled)
        {
          if (tab.IsBlinking)
          {
            _timerBlinking.IsEnabled = true;
          }
          else
          {
            foreach (TabsListTab kk in stackContener.Children)
            {
              if (kk.IsBlinking)
              {
                return;
              }
            }
            _timerBlinking.IsEnabled = false;
          }
        }
      }
    }
    //===================================================================================
    public TabsList()
    {
      this.InitializeComponent();
    }
    //===================================================================================
    public TabsListTab AddTab(string caption, object tabObject = null, TabsListTabMode mode = TabsListTabMode.Select)
    {
      // The cast to object selects the other overload; without it this call would resolve to
      // itself and recurse.
      return AddTab((object)caption, tabObject, mode);
    }
    //===================================================================================
    public TabsListTab AddTab(object content, object tabObject = null, TabsListTabMode mode = TabsListTabMode.Select)
    {
      // New tabs are not selected and start with the plain style for the current orientation.
      TabsListTab tab = new TabsListTab(this);

      if (Orientation == Orientation.Vertical)
        tab.SetResourceReference(StyleProperty, "StyleTabButton.Bookmarks");
      else
        tab.SetResourceReference(StyleProperty, "StyleTabButton.WindowsTab");

      // The tab's click, and its close button's click when the template provides one, are wired to
      // this control's handlers.
      tab.Click += ClickOnTab;
      tab.TabObject = tabObject;
      tab.Mode = mode;
      if (tab.ContentButtonClose != null)
        tab.ContentButtonClose.Click += new RoutedEventHandler(ClickOnClose);

      // Non-string content is shown as its ToString text, and null content gives a null caption.
      tab.Caption = content?.ToString();

      // An icon is attached only when the tab object is a DockWindow whose non-blank IconName
      // resolves to a resource reachable from this control.
      DockWindow kontekst = tabObject as DockWindow;
      if (kontekst != null)
      {
        if (!string.IsNullOrWhiteSpace(kontekst.IconName))
        {
          object obj = TryFindResource(kontekst.IconName);
          if (obj != null)
          {
            TabControlExpandAttached.SetImage(tab, obj);
            TabControlExpandAttached.SetIconName(tab, kontekst.IconName);
          }
        }
      }

      // Once appended to stackContener, the tab can be found by the lookup and selection methods.
      stackContener.Children.Add(tab);
      return tab;
    }
    //===================================================================================
    public bool SelectTabByObject(object tabObject, bool raiseEvent = true)
    {
      // Matches by reference (object ==) and selects only the first tab with that object. Returns
      // false, raising no event, when no tab matches.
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
    //===================================================================================
    /// <summary>
    /// Z poziomu programu mo¿na wybraæ dan¹ zak³adkê, o ile nale¿y ona do tej kontrolki
    /// </summary>
    public void SelectTab(TabsListTab tab, bool raiseEvent = true)
    {
      // A tab belonging to another container is ignored. Null is passed on and clears the
      // selection.
      if (tab != null)
      {
        if (tab.Parent != stackContener)
          return;
      }
      this._SelectTab(tab, raiseEvent);
    }
    //===================================================================================
    /// <summary>
    /// Usuwanie zak³adek z kontrolki na podstawie obiektu wskaŸnika na zak³adkê
    /// </summary>
    public void RemoveTabsWitchObject(object tabObject)
    {
      // Walks backwards so RemoveAt does not shift the indices still to be visited. Every tab with
      // a matching object is removed, not just the first, and no event is raised.
      for (int i = stackContener.Children.Count - 1; i >= 0; i--)
      {
        TabsListTab tab = (TabsListTab)stackContener.Children[i];
        if (tab.TabObject == tabObject)
        {
          tab.TabObject = null;
          stackContener.Children.RemoveAt(i);
        }
      }
    }
    //===================================================================================
    /// <summary>
    /// Zwraca index przechodzonej kontrolki w zale¿noœci od podanego wskaŸnika
    /// </summary>
    public int FindTabIndexByObject(object tabObject)
    {
      // Uses reference comparison; -1 means no tab carries the object.
      for (int i = 0; i < stackContener.Children.Count; i++)
      {
        if (((TabsListTab)stackContener.Children[i]).TabObject == tabObject)
          return i;
      }
      return -1;
    }
    //===================================================================================
    /// <summary>
    /// Zwraca kontrolkê przeszukuj¹c w³aœciwoœæ TabObject dope³nionk¹ wskaŸnikiem
    /// </summary>
    public TabsListTab FindTabByObject(object tabObject)
    {
      foreach (TabsListTab tab in stackContener.Children)
      {
        if (tab.TabObject == tabObject)
          return tab;
      }
      return null;
    }
    //===================================================================================
    public void RemoveAllTabs()
    {
      // Clears the selection directly, without raising OnTabChanging or OnTabChanged.
      stackContener.Children.Clear();
      this.SetValue(_selectedTabKey, null);
    }
    //===================================================================================
    /// <summary>
    /// Wyrównanie zawartoœci przycisku w poziomie
    /// </summary>
    public HorizontalAlignment ButtonContentHorizontalAlignment
    {
      get
      {
        // Reads the HorizontalContentAlignment setter from this control's StyleTabButton resource;
        // a null value reads as Center.
        Setter setter = WPFCommonFunctions.FindSetterInStyle((Style)Resources["StyleTabButton"], HorizontalContentAlignmentProperty);
        if (setter.Value == null)
          return HorizontalAlignment.Center;
        else
          return (HorizontalAlignment)setter.Value;
      }
      set
      {
        Setter setter = WPFCommonFunctions.FindSetterInStyle((Style)Resources["StyleTabButton"], HorizontalContentAlignmentProperty);
        // A setter is sealed once its style is in use, and after that the new value is silently
        // dropped.
        if (setter != null)
        {
          if (!setter.IsSealed)
          {
            setter.Value = value;
          }
        }
      }
    }
    //===================================================================================
    /// <summary>
    /// Ustawienie, czy zak³adki maj¹ byæ uk³adane w pionie czy w poziomie
    /// </summary>
    public Orientation Orientation
    {
      get
      {
        return stackContener.Orientation;
      }
      set
      {
        // A horizontal strip scrolls only sideways and a vertical one only up and down. The
        // matching resource styles are applied to the scroll viewer, the border and the panel.
        if (value == Orientation.Horizontal)
        {
          scrollContener.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
          scrollContener.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
          scrollContener.SetResourceReference(StyleProperty, "StyleTabScroll.Horizontal");
          borderContainer.SetResourceReference(StyleProperty, "StyleTabBorder.Horizontal");
          stackContener.SetResourceReference(StyleProperty, "StyleTabContainer.Horizontal");
        }
        else
        {
          scrollContener.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
          scrollContener.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
          scrollContener.SetResourceReference(StyleProperty, "StyleTabScroll.Vertical");
          borderContainer.SetResourceReference(StyleProperty, "StyleTabBorder.Vertical");
          stackContener.SetResourceReference(StyleProperty, "StyleTabContainer.Vertical");
        }

        // The orientation is stored on the panel itself, and the getter, AddTab and the styling
        // code read it back from there.
        stackContener.Orientation = value;
      }
    }
    //===================================================================================
    /// <summary>
    /// Zwraca obiekt wspó³dzielony dla wybranej zak³adki
    /// </summary>
    public object SelectedTabObject
    {
      get
      {
        if (SelectedTab == null)
          return null;
        return SelectedTab.TabObject;
      }
    }
    //===================================================================================
    /// <summary>
    /// Sprawdza iloœæ zak³adek znajduj¹cych siê we wskazanej kontrolce
    /// </summary>
    public int TabsCount
    {
      get
      {
        return stackContener.Children.Count;
      }
    }
    //===================================================================================
    /// <summary>
    /// Zwraca przechowywany obiekt wspó³dzielony dla zak³adki o wskazanym indexie
    /// </summary>
    public object GetTabObjectAt(int tabIndex)
    {
      // Indexes the children directly, so tabIndex must lie between 0 and TabsCount - 1.
      TabsListTab k;
      k = (TabsListTab)stackContener.Children[tabIndex];
      return k.TabObject;
    }
    //===================================================================================
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Each load starts a new 500 ms timer, whose ticks run on the UI dispatcher.
      _timerBlinking = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, 500) };
      _timerBlinking.Tick += _timerBlinking_Tick;
      _timerBlinking.Start();
    }
    //===================================================================================
    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
      if (_timerBlinking != null)
      {
        // Setting the timer to null lets NotifyTabIsBlinkingChanged see that the control is
        // unloaded.
        _timerBlinking.Tick -= _timerBlinking_Tick;
        _timerBlinking.Stop();
        _timerBlinking = null;
      }
    }

    private void scrollContener_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
      // In a horizontal strip the wheel scrolls sideways by a fixed 80 units per event, whatever
      // the delta's size. A positive delta (wheel up) moves left, and a negative one moves right.
      // Vertical strips keep the default wheel scrolling.
      if (this.Orientation == Orientation.Horizontal)
      {
        scrollContener.ScrollToHorizontalOffset(scrollContener.HorizontalOffset - System.Math.Sign(e.Delta) * 80);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Wywo³uje zdarzenie PropertyChanged
    /// </summary>
    void OnPropertyChanged(string value)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(value));
    }

    #region Implementacja odesy³aczy do zdarzeñ
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
  }
}
