/*
 * Order service whose active node is exposed as XML and may be null.
 */
using System.Xml;

namespace DalbeBex.Webservice
{
    public interface IXmlWebService : IOrdersWebService, IWebService
    {
        XmlNode? GetActiveNode();
    }
}
