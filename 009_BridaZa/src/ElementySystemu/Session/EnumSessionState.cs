/*
 * Session connection states with explicit values 0 to 3.
 */
namespace BridaZa.ElementySystemu.Session
{
    public enum EnumSessionState
    {
        NotInitialized = 0,
        Connected = 1,
        Reconnecting = 2,
        Disconnected = 3
    }
}
