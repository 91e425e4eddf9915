/*
 * Three outcomes a system manager reports: continue, restart or need attention.
 */
namespace BridaZa.Stuff.PrismStuff.EventBases.SystemManager
{
    public enum SystemManagerType
    {
        Continue,
        Restart,
        NeedAttention
    }
}
