/*
 * Defines what dock window content supplies: its main element for a given DockWindow, top and
 * bottom menus, an owner, and closing.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Content.Windows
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
