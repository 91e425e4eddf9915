/*
 * Holds the NHibernate session factory and builds the management object tree, which the relation
 * methods later use to open sessions through SessionFactory.
 */
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using NHibernate;

namespace BridaZa.Database.Schemas.Services
{
    public class BridaZaService : IBridaZaWebService
    {
        private ISessionFactory _session;
        private BridaZa.Stuff.Database.Structure.IWebServiceManagement _managment;

        /// <inheritdoc />
        public BridaZa.Stuff.Database.Structure.IWebServiceManagement Managment => _managment;

        /// <inheritdoc />
        public ISessionFactory SessionFactory => _session;

        public BridaZaService(ISessionFactory sessionFactory)
        {
            // Management is built before _session is set; the constructors shown only store the
            // reference, so the factory is read later.
            _managment = new WebServiceManagement(this);
            _session = sessionFactory;
        }
    }
}
