/*
 * Exposes one SystemManagerEvent property of a system manager.
 */
using BridaZa.Stuff.PrismStuff.EventBases.SystemManager;

namespace BridaZa.Stuff.Services
{
    public interface ISystemManager
    {
        SystemManagerEvent SystemManagerEvent { get; }
    }
}
