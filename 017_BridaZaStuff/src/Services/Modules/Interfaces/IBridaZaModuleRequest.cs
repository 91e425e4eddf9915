namespace BridaZa.Stuff.Services.Modules.Interfaces
{
    /// <summary>
    /// A module definition that answers the window's named requests (IBridaZaWindow.Request): it
    /// returns true, with its answer, for the request names it holds.
    /// </summary>
    public interface IBridaZaModuleRequest
    {
        bool TryRequest(string requestType, object[] parameters, out object answer);
    }
}
