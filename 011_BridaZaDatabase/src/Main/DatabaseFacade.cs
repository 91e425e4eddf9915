/*
 * The central access point to the database. It wraps the given connection-string factory in
 * RememberedConnectionStringFactory and hands out DatabaseUse objects built from that factory. It
 * implements IDatabaseFunctions by opening one DatabaseUse per call, forwarding to its Functions
 * and disposing it. FunctionsWDB and the web service client are built on first access and reused
 * by the instance afterwards.
 */
using DalbeBex.Diagnostic;
using BridaZa.Database.Common;
using BridaZa.Database.Connection;
using BridaZa.Database.Functions;
using BridaZa.Database.Requests;
using BridaZa.Database.Schemas.Services;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Features.Configuration;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Security.Principal;

namespace BridaZa.Database.Main
{
    public class DatabaseFacade : IDatabaseFacade, IDatabaseProvider, IDatabaseUseFactory, IDatabaseFunctions
    {
        /// <summary>
        /// Read through the factory on each access, so it reflects the factory's current
        /// properties.
        /// </summary>
        public ConnectionProperties ConnectionProperties => ConnectionStringFactory.ConnectionProperties;
        public IConnectionStringFactory ConnectionStringFactory { get; }
        public IConfigPaths ConfigPaths { get; }

        private IBridaZaWebService _service;

        /// <summary>
        /// Both return the facade itself, so callers reach the explicit interface implementations
        /// below through these properties.
        /// </summary>
        public IDatabaseUseFactory DatabaseUseFactory => this;
        public IDatabaseFunctions ComplexFunctions => this;

        /// <summary>
        /// Created on first access from the wrapped factory and kept for the facade's lifetime.
        /// </summary>
        public DatabaseFunctionsWDB FunctionsWDB => _functionsWDB ?? (_functionsWDB = new DatabaseFunctionsWDB(ConnectionStringFactory));
        private DatabaseFunctionsWDB _functionsWDB;

        private readonly ILogFile _log;

        public DatabaseFacade(IConnectionStringFactory csFactory, IConfigPaths configPaths, ILogFile log = null)
        {
            // A factory that is already a RememberedConnectionStringFactory is kept as is; any
            // other is wrapped once.
            ConnectionStringFactory = csFactory is RememberedConnectionStringFactory 
                ? csFactory 
                : new RememberedConnectionStringFactory(csFactory);
            ConfigPaths = configPaths;
            _log = log;
        }

        IDatabaseUse IDatabaseUseFactory.Use()
        {
            // Every call returns a new DatabaseUse that the caller must dispose, as each method
            // here does with using.
            return new DatabaseUse(ConnectionStringFactory);
        }

        /// <log>
        /// Nie zmienia wewnętrznych danych obiektu.
        /// </log>
        public DateTime GetUTCDateTime()
        {
            try
            {
                using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
                {
                    return databaseUse.Functions.GetUTCDateTime();
                }
            }
            catch (SqlException e)
            {
                _log?.Report(TraceEventType.Error, e);
                // On SqlException the server time is replaced by this machine's UTC clock, so
                // callers still get a value; other exceptions propagate.
                return DateTime.UtcNow;
            }
        }

        bool IDatabaseFunctions.IsDatabaseEmpty()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.IsDatabaseEmpty();
            }
        }

        int IDatabaseFunctions.GetDatabaseVersion()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.GetDatabaseVersion();
            }
        }

        int IDatabaseFunctions.GetMaxDocumentVersion()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.GetMaxDocumentVersion();
            }
        }

        int IDatabaseFunctions.GetAppRequireVersion()
        {
            // Returns a constant without touching the database.
            return DatabaseConstants.APP_REQUIRE_VERSION;
        }
    
        bool IDatabaseFunctions.IsDatabaseReadOnly()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.IsDatabaseReadOnly();
            }
        }

        bool IDatabaseFunctions.HasUserPermissions()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.HasUserPermissions();
            }
        }
        string IDatabaseFunctions.GetCurrentServerLogin()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.GetCurrentServerLogin();
            }
        }

        string IDatabaseFunctions.GetMachineName()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.GetMachineName();
            }
        }

        (bool exists, bool hasPassword) IDatabaseFunctions.HasAdminUser()
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.HasAdminUser();
            }
        }

        List<string> IDatabaseFunctions.GetConnectedUsers(string uid)
        {
            using (IDatabaseUse databaseUse = DatabaseUseFactory.Use())
            {
                return databaseUse.Functions.GetConnectedUsers(uid);
            }
        }
        
        /// <summary>
        /// Always throws, so any read of this property fails at run time.
        /// </summary>
        public string ConnectionString_Obsolete => throw new NotSupportedException();

        public IBridaZaWebService BridaZaWebService
        {
            get
            {
                if (_service == null)
                {
                    // Built once from the Normal connection string and cached; later connection
                    // changes do not affect the cached service.
                    RequestServiceFactory factory = new RequestServiceFactory(ConnectionStringFactory.GetConnectionString(ConnectionStringType.Normal));
                    _service = new BridaZaService(factory.RequestToServiceCreator.SessionFactory);
                }
                return _service;
            }
        }
    }
}
