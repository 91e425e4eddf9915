/*
 * Settings dock content with a parent, long and short titles, a CanChange check, and a
 * BeforeChangeContent hook called when content changes.
 */
using DalbeBex.Content.DockWindows;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.MainContentGov.Ustawienia
{
    public interface IDockWindowContentSetting: IDockWindowContent
    {
        bool CanChange { get; }
        void BeforeChangeContent();
        IDockWindowContentSetting Parent { get; }
        string Title { get; }
        string ShortTitle { get; }
    }
}
