/*
 * Gives access to an NHibernate session factory and to web-service management operations.
 */
using BridaZa.Stuff.Database.Structure;
using NHibernate;

namespace BridaZa.Stuff.Database;
public interface IBridaZaWebService
{
    ISessionFactory SessionFactory { get;  }
    IWebServiceManagement Managment { get;  }

}
