/*
 * License-agreement web service contract that declares its own node members (NodesCount,
 * SetActiveNode, GetActiveNode) instead of inheriting IWebService. Every method that fetches nodes
 * or acts on an import id takes an onlySecure flag. GetNodes returns XML while GetLicense returns
 * a JObject, and the state, generation and confirmation calls report success as bool.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Xml;

namespace DalbeBex.Webservice
{
    public interface ILicAgreementWebService
    {
        void SetOrderWebServiceUri(string uri);
        void SetOrderWebServiceUri(Uri uri);
        bool SetLicenseState(string importId, string state, bool onlySecure);
        XmlDocument GetNodes(bool onlySecure);
        NodeType GetNodeType();
        int NodesCount();
        void SetActiveNode(int i);
        string NumerOryginalny();

        bool GenerateLicense(string importId, string notes, bool onlySecure);


        XmlNode GetActiveNode();
        bool ConfirmImportOrder(string user_id, string import_id, string kontrahent_symbol, bool onlySecure);
        bool PostConfirmImportOrder(string import_id, object kontrahent, object dokument, bool onlySecure);
        string GetName();
        JObject GetLicense(string importId, bool onlySecure);
    }
}
