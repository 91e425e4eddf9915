namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Marks a view model that a DockWindow can show as its content or inner window.
/// </summary>
public interface IControl
{
}
