/*
 * Exposes the BtBackMenu command of a settings parent.
 */
using System.Windows.Input;

namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    public interface IBridaZaSettingParent
    {
        ICommand BtBackMenu { get; }
    }
}
