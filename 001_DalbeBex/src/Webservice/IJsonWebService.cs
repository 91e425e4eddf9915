/*
 * T is covariant because it appears only as the return type of GetActiveNode.
 */
namespace DalbeBex.Webservice
{
    public interface IJsonWebService<out T> : IOrdersWebService, IWebService
    {
        T GetActiveNode();
    }
}
