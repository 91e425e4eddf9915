using DalbeBex.Content.DockWindows;
using KDocuments.KotlinModel;
using BridaZa.Documents.Elements.PARS.Structure.PArs;
using BridaZa.MainContentGov.DataWindow;
using BridaZa.MainContentGov.Ustawienia.Setting;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.MainContentGov.Ustawienia
{
    /// <summary>
    /// A settings panel. Check CanChange, then call BeforeChangeContent before switching away.
    /// </summary>
    public interface IDockWindowContentSetting: IDockWindowContent
    {
        bool CanChange { get; }
        void BeforeChangeContent();
        /// <summary>
        /// Gives the parent panel in the settings tree.
        /// </summary>
        IDockWindowContentSetting Parent { get; }
        string Title { get; }
        string ShortTitle { get; }
    }
}
