/*
 * Hosts a sequence of WizardPage objects and shows one at a time in pagePlace, driven by the Back,
 * Next and Cancel commands. Pages are added in order. GotoPage swaps in a page's content, sets the
 * buttons' visibility from its VisibleElements flags, sets the page text and then raises the show
 * events. Before any default navigation, each command lets the current page's OnButtonClick
 * handlers claim the click, and a page's CanNext predicate can override whether Next is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DalbeBex.MVVM;
using CSharpClasses.Common;

namespace CSharpClasses.Controls.Wizard
{
   public partial class WizardContener : System.Windows.Controls.UserControl
   {

      public int PagesCount { get { return _listPages.Count; } }
      public int CurrentPageIndex { get { return _currentPageIndex; } }
      public WizardPage CurrentPage
      {
         // An index of -1 means no page has been shown yet, so CurrentPage is null until the first
         // GotoPage.
         get { return _currentPageIndex != -1 ? _listPages[_currentPageIndex] : null; }
      }

      public event SimpleEventHandler OnCancel;
      public event SimpleEventHandler OnBack;
      public event SimpleEventHandler OnNext;


      public System.Windows.Input.ICommand BackCommand { get; set; }
      public System.Windows.Input.ICommand NextCommand { get; set; }
      public System.Windows.Input.ICommand CancelCommand { get; set; }

      public String PageInformation
      {
         get { return (String)GetValue(PageInformationProperty); }
         set { SetValue(PageInformationProperty, value); }
      }

      public static readonly DependencyProperty PageInformationProperty =
              DependencyProperty.Register("PageInformation",
                      typeof(String), typeof(CSharpClasses.Controls.Wizard.WizardContener), new PropertyMetadata(""));

      #region wizard logic

      List<WizardPage> _listPages = new List<WizardPage>();
      int _currentPageIndex = -1;


      public WizardContener()
      {
         InitializeComponent();
         
         BackCommand = new DalbeBex.MVVM.RelayCommand(BackCommandExec, CanBackCommand);
         NextCommand = new DalbeBex.MVVM.RelayCommand(NextCommandExec, CanNextCommand);
         CancelCommand = new DalbeBex.MVVM.RelayCommand(CancelCommandExec, CanCancelCommand);
         // The command properties raise no change notification, so they are created before the
         // button area binds to this control.
         bdrButtons.DataContext = this;
      }

      private void BackCommandExec()
      {
         // A handler that sets Handled stops the default move. Back is only enabled past the first
         // page, so CurrentPage is set here.
         if (CurrentPage.RaiseOnButtonClick(WizardButton.Back)) return;
         GotoPage(_currentPageIndex - 1);
      }

      private void NextCommandExec()
      {
         if (CurrentPage.RaiseOnButtonClick(WizardButton.Next)) return;
         GotoPage(_currentPageIndex + 1);
      }

      private void CancelCommandExec()
      {
         if (CurrentPage.RaiseOnButtonClick(WizardButton.Cancel)) return;
         if (OnCancel != null) OnCancel(this);
      }

      public bool CanBackCommand()
      {
         return (_currentPageIndex > 0);
      }

      /// <summary>
      /// With 3 pages and no CanNext handler, index 1 gives true and index 2 gives false. A
      /// handler's answer replaces that test.
      /// </summary>
      public bool CanNextCommand()
      {
         if (_currentPageIndex == -1) return false;
         // With several CanNext handlers, only the last one's result comes back.
         bool? nCanNext = CurrentPage.RaiseCanNext();
         if (nCanNext != null) return nCanNext.Value;
         return (_currentPageIndex < _listPages.Count - 1);
      }

      public bool CanCancelCommand()
      {
         return (OnCancel != null);
      }

      /// <summary>
      /// The click handlers and NextPage move directly, without asking the page's OnButtonClick
      /// handlers.
      /// </summary>
      private void btBack_Click(object sender, RoutedEventArgs e)
      {
         GotoPage(_currentPageIndex - 1);
      }

      private void btNext_Click(object sender, RoutedEventArgs e)
      {
         GotoPage(_currentPageIndex + 1);
      }

      public void NextPage()
      {
         GotoPage(_currentPageIndex + 1);
      }

      public void AddPage(FrameworkElement page)
      {
         AddPage(new WizardPage(page));
      }

      public void AddPage(WizardPage page)
      {
         _listPages.Add(page);
      }

      /// <summary>
      /// A non-null page takes precedence and is looked up by reference. Otherwise pages are
      /// matched by their content object, and the result is -1 when nothing matches.
      /// </summary>
      public int FindPageIndex(WizardPage page, FrameworkElement pageContent=null)
      {
         if (page != null)
            return _listPages.IndexOf(page);

         if (pageContent != null)
            for (int i = 0; i < _listPages.Count; i++)
               if (_listPages[i]._pageContent == pageContent)
                  return i;

         return -1;
      }

      public void GotoPage(int page)
      {
         // Out-of-range targets are ignored, so Next on the last page or Back on the first does
         // nothing.
         if ((page < 0) || (page >= _listPages.Count)) return;
         var pageToShow = _listPages[page];

         // A WPF element can have only one parent, so the content goes through RemoveFromParent
         // before it becomes pagePlace's child.
         CSharpClasses.Common.WPFCommonFunctions.RemoveFromParent(pageToShow._pageContent);

         _currentPageIndex = page;
         // pokazujemy go
         pagePlace.Child = pageToShow._pageContent;

         // ewentualne ustawienie przycisków
         btCancel.Visibility = ((pageToShow.VisibleElements & WizardPageElements.CancelButton) == WizardPageElements.CancelButton) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

         // Hidden, unlike Collapsed, keeps the button's space in the layout, so the other buttons
         // stay in place.
         btBack.Visibility = ((pageToShow.VisibleElements & WizardPageElements.BackButton) == WizardPageElements.BackButton) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

         btNext.Visibility = ((pageToShow.VisibleElements & WizardPageElements.NextButton) == WizardPageElements.NextButton) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

         PageInformation = pageToShow.PageInfo;

         // The content's own OnShow runs before the page's OnShow.
         var userControl = pageToShow._pageContent as WizardPageUserControl;
         if (userControl != null)
            userControl.RaiseOnShow();
         pageToShow.RaiseOnShow();
      }
      #endregion

   }

   public class WizardPage
   {

      internal FrameworkElement _pageContent;
      public FrameworkElement Content { get { return _pageContent; } }
      public event WizardButtonClickEventHandler OnButtonClick;
      public event SimpleEventHandler OnShow;
      /// <summary>
      /// With no handlers here, CanNextCommand falls back to the page position.
      /// </summary>
      public event Predicate<object> CanNext;

      /// <summary>
      /// które elementy strony są widoczne. default: All (widoczne)
      /// </summary>
      public WizardPageElements VisibleElements = WizardPageElements.All;
      public String PageInfo;
      public bool HasNext;
      public bool CanSelectNextPage;
      public WizardPage NextPage, PreviousPage;

      public WizardPage(FrameworkElement pageContent)
      {
         _pageContent = pageContent;
      }

      internal void RaiseOnShow()
      {
         if (OnShow != null)
            OnShow(this);
      }

      internal bool? RaiseCanNext()
      {
         if (CanNext != null) return CanNext(this);
         return null;
      }

      /// <summary>
      /// Returns whether any handler set Handled on the shared arguments, which tells the caller to
      /// skip its default action.
      /// </summary>
      internal bool RaiseOnButtonClick(WizardButton buttonClicked)
      {
         var evArgs = new WizardButtonClickEventArgs(buttonClicked);
         if (OnButtonClick != null)
            OnButtonClick(this, evArgs);
         return evArgs.Handled;
      }

   }

   /// <summary>
   /// Page content deriving from this class gets OnShow each time the wizard shows its page.
   /// </summary>
   public class WizardPageUserControl : UserControl
   {
      public event SimpleEventHandler OnShow;


      internal void RaiseOnShow()
      {
         if (OnShow != null)
            OnShow(this);
      }

   }
}
