/*
 * Stores and returns an application id and key, plus a name-version string.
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
