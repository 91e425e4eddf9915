/*
 * Returns the WPF FrameworkElement that displays a setting.
 */
using System.Windows;

namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    public interface IBridaZaSettingElement
    {
        FrameworkElement GetView();
    }
}
