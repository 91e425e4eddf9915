/*
 * Holds string constants for broadcast event types; const values are copied into callers at
 * compile time.
 */
namespace BridaZa.ElementySystemu
{
    public static class BridazaBroadcastEventTypes
    {
        public const string TitleSieZmienilo = "Taki przyklad";
    }
}
