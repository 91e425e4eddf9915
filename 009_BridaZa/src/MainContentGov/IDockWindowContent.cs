/*
 * Defines what content hosted in a DockWindow supplies: its UI element, its top and bottom menus,
 * an owning IDockWindowContent and a call that closes it.
 */
using System.Windows;

namespace BridaZa.MainContentGov
{
    public interface IDockWindowContent
    {

        UIElement GetDockWindowContent(DockWindow parentOfContent);

        FrameworkElement GetDockWindowMenu();

        FrameworkElement GetDockWindowBottomMenu();

        IDockWindowContent OwnerDockWindow { get; }

        void CloseContent();
    }
}
