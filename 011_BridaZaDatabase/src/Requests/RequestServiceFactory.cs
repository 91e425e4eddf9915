/*
 * Builds a single NHibernate session factory for SQL Server from a connection string, using
 * ReadCommitted isolation and every Fluent mapping found in this assembly, and wraps it in a
 * RequestToServiceCreator. Each call to Prepare returns a new RequestForDatabase, and every one of
 * them shares that creator and its session factory.
 */
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using BridaZa.Database.Requests.Paths;
using BridaZa.Stuff.Services;
using System;
using System.Data;
using System.Reflection;

namespace BridaZa.Database.Requests
{
    public class RequestServiceFactory : IRequestServiceFactory
    {
        public RequestToServiceCreator RequestToServiceCreator { get; }
        public RequestServiceFactory(string connectionString)
        {
            try
            {
                Assembly assembly = GetType().Assembly;
                var sessionFactory = Fluently.Configure()
                               .Database(
                                   MsSqlConfiguration.MsSql2012
                                       .ConnectionString(connectionString)
                                       .IsolationLevel(IsolationLevel.ReadCommitted)
                               ).Mappings(m => m.FluentMappings.AddFromAssembly(assembly))
                               .BuildSessionFactory();
                RequestToServiceCreator = new RequestToServiceCreator(sessionFactory, this);
            }
            catch (Exception ex)
            {
                ex.ToString();
                // The bare throw rethrows with the original stack trace, so a bad connection
                // string or mapping fails the constructor itself.
                throw;
            }
        }
        public IRequestService Prepare()
        {
            return new RequestForDatabase(RequestToServiceCreator);
        }

    }
}
