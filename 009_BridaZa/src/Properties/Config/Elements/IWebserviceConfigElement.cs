/*
 * Exposes one read-only flag, WSUseTestDomain, for web-service settings.
 */
namespace BridaZa.Properties.Config.Elements
{
    public interface IWebserviceConfigElement
    {
        bool WSUseTestDomain { get; }
    }
}
