/*
 * One web service setting: whether to use the test domain.
 */
namespace BridaZa.Stuff.Services.Configs
{
    public interface IWebserviceConfigElement
    {
        bool WSUseTestDomain { get; }
    }
}
