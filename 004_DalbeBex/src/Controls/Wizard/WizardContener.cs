/*
 * Hosts a list of WizardPage objects and shows one at a time inside pagePlace, with Back, Next,
 * Clear and Cancel buttons bound to this control's commands. Each command first offers the click
 * to the current page through RaiseOnButtonClick and does its default work only when that returns
 * false. Back and Next move to the neighbouring index unless the page's PreviousPage or NextPage
 * link names another target. GotoPage performs the switch: it sets button visibility and page
 * info, raises the show notifications and makes WPF re-query command state. Pages must be added
 * before any GotoPage; until then the index stays -1 and there is no current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DalbeBex.Common;
using DalbeBex.MVVM;

namespace DalbeBex.Controls.Wizard
{
  /// <summary>
  /// Interaction logic for WizardContener.xaml
  /// </summary>
  public partial class WizardContener : UserControl
  {
    public static readonly DependencyProperty PageInformationProperty =
        DependencyProperty.Register("PageInformation", typeof(string),
        typeof(WizardContener), new System.Windows.PropertyMetadata(""));

    List<WizardPage> _listPages = new List<WizardPage>();
    /// <summary>
    /// -1 means no page is shown, and CurrentPage then returns null.
    /// </summary>
    int _currentPageIndex = -1;

    public int PagesCount { get { return _listPages.Count; } }
    public int CurrentPageIndex { get { return _currentPageIndex; } }

    public event SimpleEventHandler OnCancel;
    public event SimpleEventHandler OnBack;
    public event SimpleEventHandler OnNext;

    public ICommand BackCommand { get; set; }
    public ICommand NextCommand { get; set; }
    public ICommand ClearCommand { get; set; }
    public ICommand CancelCommand { get; set; }

    public WizardContener()
    {
      InitializeComponent();

      BackCommand = new RelayCommand(BackCommandExec, CanBackCommand);
      NextCommand = new RelayCommand(NextCommandExec, CanNextCommand);
      ClearCommand = new RelayCommand(ClearCommandExec, CanClearCommand);
      CancelCommand = new RelayCommand(CancelCommandExec, CanCancelCommand);

      // Only the button bar uses this control as its data context, so it can bind to these
      // commands.
      bdrButtons.DataContext = this;
    }

    void BackCommandExec()
    {
      if (CurrentPage.RaiseOnButtonClick(WizardButton.Back))
        return;

      // A link that names no page in the list gives -1, and the click then does nothing.
      int newPageIndex = _currentPageIndex - 1;
      if (!CurrentPage.PreviousPage.IsEmpty)
      {
        if (CurrentPage.PreviousPage.Type == WizardPageLinkType.Content)
          newPageIndex = FindPageIndex(CurrentPage.PreviousPage.Content);
        else if (CurrentPage.PreviousPage.Type == WizardPageLinkType.Name)
          newPageIndex = FindPageIndex(CurrentPage.PreviousPage.Name);
        else if (CurrentPage.PreviousPage.Type == WizardPageLinkType.Page)
          newPageIndex = FindPageIndex(CurrentPage.PreviousPage.Page);
      }
      if (newPageIndex == -1)
        return;
      GotoPage(newPageIndex);
    }

    void NextCommandExec()
    {
      if (CurrentPage.RaiseOnButtonClick(WizardButton.Next))
        return;

      int newPageIndex = _currentPageIndex + 1;
      if (!CurrentPage.NextPage.IsEmpty)
      {
        if (CurrentPage.NextPage.Type == WizardPageLinkType.Content)
          newPageIndex = FindPageIndex(CurrentPage.NextPage.Content);
        else if (CurrentPage.NextPage.Type == WizardPageLinkType.Name)
          newPageIndex = FindPageIndex(CurrentPage.NextPage.Name);
        else if (CurrentPage.NextPage.Type == WizardPageLinkType.Page)
          newPageIndex = FindPageIndex(CurrentPage.NextPage.Page);
      }
      if (newPageIndex == -1)
        return;
      GotoPage(newPageIndex);
    }

    void ClearCommandExec()
    {
      // Clear has no default action; it only notifies the page.
      CurrentPage.RaiseOnButtonClick(WizardButton.Clear);
    }

    void CancelCommandExec()
    {
      if (CurrentPage.RaiseOnButtonClick(WizardButton.Cancel))
        return;

      OnCancel?.Invoke(this);
    }
    public bool CanBackCommand()
    {
      // With no current page, or on the first page, Back is disabled. Otherwise the page may veto,
      // and null from RaiseCanPrev means allowed.
      if (_currentPageIndex <= 0)
        return false;
      return CurrentPage.RaiseCanPrev() ?? true;
    }
    public bool CanNextCommand()
    {
      // Next is disabled on the last page even if its NextPage link points elsewhere. For example,
      // with three pages, index 2 fails because 2 >= 2.
      if (_currentPageIndex < 0 || _currentPageIndex >= _listPages.Count - 1)
        return false;
      var NextPage = CurrentPage.RaiseCanNext();
      return !NextPage.HasValue ? true : NextPage.Value;
    }
    public bool CanClearCommand()
    {
      return CurrentPage?.OnButtonClickNotNull ?? false;
    }
    public bool CanCancelCommand()
    {
      // Cancel is enabled whenever OnCancel has a subscriber; otherwise it depends on the page
      // having a click handler.
      return OnCancel != null ? true : CurrentPage?.OnButtonClickNotNull ?? false;
    }

    public void NextPage()
    {
      // Bypasses the page's click handler and links; past the last page, GotoPage ignores the
      // index.
      GotoPage(_currentPageIndex + 1);
    }

    public void AddPage(FrameworkElement page)
    {
      AddPage(new WizardPage(page, null));
    }

    public void AddPage(WizardPage page)
    {
      _listPages.Add(page);
    }

    public int FindPageIndex(WizardPage page)
    {
      if (page != null)
        return _listPages.IndexOf(page);
      return -1;
    }

    public int FindPageIndex(FrameworkElement pageContent)
    {
      if (pageContent != null)
      {
        for (int i = 0; i < _listPages.Count; i++)
        {
          if (_listPages[i]._pageContent == pageContent)
            return i;
        }
      }
      return -1;
    }

    public int FindPageIndex(string name)
    {
      for (int i = 0; i < _listPages.Count; i++)
      {
        // Uses plain string equality, so a null name matches pages whose _name is null.
        if (_listPages[i]._name == name)
          return i;
      }
      return -1;
    }

    public void GotoPage(int page)
    {
      // Out-of-range indices, including the -1 that the other overloads pass for a page that is
      // not found, are silently ignored.
      if (page >= 0 && page < _listPages.Count)
      {
        WizardPage wp = _listPages[page];
        // The content is detached from its current parent before it goes into pagePlace, because
        // an element can have only one parent.
        wp._pageContent.RemoveFromParent();

        _currentPageIndex = page;
        pagePlace.Child = wp._pageContent;

        // Buttons whose flag is not set become Hidden rather than Collapsed, so the remaining
        // buttons keep their positions.
        btCancel.Visibility = ((wp.VisibleElements & WizardPageElements.CancelButton) != 0) ? Visibility.Visible : Visibility.Hidden;
        btBack.Visibility = ((wp.VisibleElements & WizardPageElements.BackButton) != 0) ? Visibility.Visible : Visibility.Hidden;
        btClear.Visibility = ((wp.VisibleElements & WizardPageElements.ClearButton) != 0) ? Visibility.Visible : Visibility.Hidden;
        btNext.Visibility = ((wp.VisibleElements & WizardPageElements.NextButton) != 0) ? Visibility.Visible : Visibility.Hidden;

        PageInformation = wp.PageInfo;

        // The content's own show notification runs before the page's.
        if (wp._pageContent is WizardPageUserControl d)
          d.RaiseOnShow();

        wp.RaiseOnShow();

        // Makes WPF call the CanExecute methods again, so the buttons' enabled state follows the
        // new index.
        CommandManager.InvalidateRequerySuggested();
      }
    }

    public void GotoPage(WizardPage page)
    {
      GotoPage(FindPageIndex(page));
    }

    public void GotoPage(FrameworkElement pageContent)
    {
      GotoPage(FindPageIndex(pageContent));
    }

    public void GotoPage(string name)
    {
      GotoPage(FindPageIndex(name));
    }

    public WizardPage CurrentPage
    {
      get
      {
        if (_currentPageIndex != -1)
          return _listPages[_currentPageIndex];
        return null;
      }
    }

    public string PageInformation
    {
      get { return (string)GetValue(PageInformationProperty); }
      set { SetValue(PageInformationProperty, value); }
    }
  }

  /// <summary>
  /// Argumenty przesy³ane zdarzeniam informuj¹cym o naciœniêciu jednego z przycisków.
  /// Jeœli Handled zostanie ustawiony na true to operacja domyœlna nie zostanie
  /// wykonana
  /// </summary>
  public class WizardButtonClickEventArgs : EventArgs
  {
    public WizardButton ButtonClicked;
    /// <summary>
    /// A handler sets this to stop the container from running its default action for that button.
    /// </summary>
    public bool Handled;
    public WizardButtonClickEventArgs(WizardButton buttonClicked)
    {
      ButtonClicked = buttonClicked;
    }
  }
}
