namespace DalbeBex.Controls
{
    /// <summary>
    /// Select: clicking selects the tab. RaiseChangeEvents: clicking only raises the changing and
    /// changed events and leaves selection to the subscriber.
    /// </summary>
    public enum TabsListTabMode
    {
        Button,
        Select,
        RaiseChangeEvents,
        Close,
        Add
    }
}
