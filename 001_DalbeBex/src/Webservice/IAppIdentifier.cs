/*
 * Stores an app id and key through paired setters and getters, and also exposes GetAppNameVersion.
 */
namespace DalbeBex.Webservice
{
    public interface IAppIdentifier
    {
        void SetAppId(string appid);
        void SetAppKey(string appkey);
        string GetAppId();
        string GetAppKey();
        string GetAppNameVersion();
    }
}
