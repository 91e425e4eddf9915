/*
 * An empty menu item type that only marks itself as an IMenuBarItem.
 */
namespace DalbeBex.Content.DockWindows.MenuBar.MenuItems
{
    public class MagnifityItem : IMenuBarItem
    {

        public MagnifityItem()
        {
        }
    }
}
