namespace DalbeBex.Content.DockWindows.MenuBar
{
    /// <summary>
    /// Marks an item that a MenuBarModelView can hold.
    /// </summary>
    public interface IMenuBarItem
    {
    }
}
