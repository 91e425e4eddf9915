namespace DalbeBex.Content.DockWindows.Interface;

/// <summary>
/// Marks the content part of an IContent, picked up by the view templates.
/// </summary>
public interface IContentView
{
}
