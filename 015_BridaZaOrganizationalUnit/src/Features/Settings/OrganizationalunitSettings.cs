/*
 * Registers the "DJO" settings entry. GetComponent reuses one view model until Close, which
 * releases its session block and drops it. The next GetComponent then builds a new view model,
 * repeating the permission and session checks.
 */
using DalbeBex.Content.DockWindows;
using BridaZa.OrganizationalUnit.Features.PanelSettings;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.Interfaces;

namespace BridaZa.OrganizationalUnit.Features.Settings
{
    public class OrganizationalunitSettings : IBridaZaSetting
    {
        public string Name => "Nagłówek dokumentów";
        public string ShortName => "Nagłówek dokumentów";
        public string Icon => string.Empty;
        public string Code => "DJO";
        public string Parent => string.Empty;
        public int AccessCode => 0;

        private OrganizationalUnitSettingModelView? _component;
        public void Close()
        {
            _component?.ReleaseSession();
            _component = null;
        }
        public IBridaZaSettingElement GetComponent(IBridaZaWindow bridazaWindow, IDockWindowContent contentSetting)
        {
            _component ??= new OrganizationalUnitSettingModelView(bridazaWindow, contentSetting);
            return _component;
        }
    }
}
