/*
 * Base web-service contract: set the URI from a string or a Uri, fetch one order's node, and step
 * through nodes by index with NodesCount, SetActiveNode and GetActiveNode.
 */
using System.Xml;

namespace DalbeBex.Webservice
{
    /// <summary>
    /// Base web service interface.
    /// </summary>
    public interface IWebService
    {
        void SetOrderWebServiceUri(string uri);
        void SetOrderWebServiceUri(System.Uri uri);

        XmlDocument GetNode(string orderNumber, bool onlySecure);
        NodeType GetNodeType();
        int NodesCount();
        void SetActiveNode(int i);
        XmlNode GetActiveNode();

        string GetName();
    }
}
