/*
 * A settings entry with names, icon, code, parent code and access code. GetComponent builds its
 * element for a window and dock content, and Close ends it.
 */
namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    public interface IBridaZaSetting
    {
        string Name { get; }
        string ShortName { get; }
        string Icon { get; }
        string Code { get; }
        string Parent { get; }
        int AccessCode { get; }
      
        IBridaZaSettingElement GetComponent(IBridaZaWindow bridazaWindow, DalbeBex.Content.DockWindows.IDockWindowContent contentSetting);
        void Close();
    }
}
