/*
 * Declares node fetching and selection, license state, generation and lookup, and import
 * confirmation calls. Several members repeat IWebService members, but the interface does not
 * extend IWebService and has no FetchNode, so implementers cannot be passed where IWebService is
 * expected. Nodes come back as nullable XmlNode, and GetLicense returns a Json.NET JObject.
 */
using Newtonsoft.Json.Linq;
using System.Xml;

namespace DalbeBex.Webservice
{
    public interface ILicAgreementWebService
    {
        void SetOrderWebServiceUri(string uri);
        void SetOrderWebServiceUri(System.Uri uri);
        bool SetLicenseState(string importId, string state, bool onlySecure);
        void FetchNodes(bool onlySecure);
        NodeType GetNodeType();
        int NodesCount();
        void SetActiveNode(int i);
        string NumerOryginalny();
        bool GenerateLicense(string importId, string notes, string invoiceNumber, bool onlySecure);
        XmlNode? GetActiveNode();
        bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure);
        bool PostConfirmImportOrder(string import_id, object kontrahent, object dokument, bool onlySecure);
        string GetName();
        JObject GetLicense(string importId, bool onlySecure);
    }
}
