/*
 * Base service contract with the URI as a string or Uri, fetching of one order by number, and
 * selection of a node by index against NodesCount.
 */
namespace DalbeBex.Webservice
{
    public interface IWebService
    {
        void SetOrderWebServiceUri(string uri);
        void SetOrderWebServiceUri(System.Uri uri);
        void FetchNode(string orderNumber, bool onlySecure);
        NodeType GetNodeType();
        int NodesCount();
        void SetActiveNode(int i);
        string GetName();
    }
}
