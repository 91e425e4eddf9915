/*
 * Hosts a PrinterViewModel as a dock window's content. The constructor builds the view model from
 * the print copies, makes it the DataContext and puts Back and Print buttons on the top bar, wired
 * to its Close and Print commands. The dock window fetches the control through
 * GetDockWindowContent, which remembers the host, and closing the content ends the preview as not
 * printed.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;

namespace DalbeBex.Content.Printer
{
    /// <summary>
    /// Dock window content showing the print preview, with Print and Back on its top bar.
    /// </summary>
    public partial class PrintPreviewDockWindow : UserControl, IDockWindowContent
    {
        public PrinterViewModel PrintViewModel { get; }

        public MenuBarModelView TopMenuBar { get; }

        public MenuBarModelView BottomMenuBar => null;

        public IDockWindowContent OwnerDockWindow { get; }

        public DockWindow DockWindow { get; private set; }

        public PrintPreviewDockWindow(KMultiPagesCopy pagesCopies, StyleResources styleDefinition, IPrintPreviewConfigLoadSave configLoadSave, IDockWindowContent parent)
        {
            InitializeComponent();
            OwnerDockWindow = parent;
            // Built first, because the DataContext and both button commands read it.
            PrintViewModel = new PrinterViewModel(pagesCopies, styleDefinition, configLoadSave);
            DataContext = PrintViewModel;
            TopMenuBar = new MenuBarModelView();
            TopMenuBar.AddItem(new ButtonItem { Text = ButtonItem.BTN_BACK, Command = PrintViewModel.CloseCommand }, MenuPositionEnum.Left);
            TopMenuBar.AddItem(new ButtonItem { Image = "IconPrint", Text = ButtonItem.BTN_PRINT, Command = PrintViewModel.PrintCommand }, MenuPositionEnum.Left);
        }

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            // The host is kept so the content can reach the window that shows it.
            DockWindow = parentOfContent;
            return this;
        }

        public void CloseContent()
        {
            // End returns at once if Back or Print already ended the preview, so closing
            // afterwards changes nothing.
            PrintViewModel.End(false);
        }
    }
}
