/*
 * Exposes relation operations for a web service by creating one RelationManagement that shares the
 * given service.
 */
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Database.Structure;

namespace BridaZa.Database.Schemas.Services
{
    public class WebServiceManagement : IWebServiceManagement
    {
        private BridaZa.Stuff.Database.IBridaZaWebService _bridaZaWebService;
        private BridaZa.Stuff.Database.Structure.IRelationsManagement _relationManagement;

        /// <inheritdoc />
        public IRelationsManagement Relations => _relationManagement;

        public WebServiceManagement(IBridaZaWebService bridaZaWebService)
        {
            _bridaZaWebService = bridaZaWebService;
            // The same instance is returned by every Relations read.
            _relationManagement = new RelationManagement(bridaZaWebService);
        }
    }
}
