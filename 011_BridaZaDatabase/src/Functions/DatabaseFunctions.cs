/*
 * Answers questions about the program's database, such as its version, whether it is empty or
 * read-only, the server login and time, the machine name, the admin user and the connected users.
 * It does this by passing the parameters it was given to static DatabaseRawFunctions methods. It
 * keeps no state of its own, so each call uses whatever those parameters hold at that moment.
 */
using BridaZa.Database.Common;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.Generic;

namespace BridaZa.Database.Functions
{
    /// <summary>
    /// The database functions over one connection and its transaction, each done by
    /// DatabaseRawFunctions.
    /// </summary>
    public class DatabaseFunctions : IDatabaseFunctions
    {
        private readonly IConnectionParameters _cp;

        public DatabaseFunctions(IConnectionParameters cp)
        {
            _cp = cp;
        }

        public bool IsDatabaseEmpty() => DatabaseRawFunctions.IsDatabaseEmpty(_cp);
        public int GetDatabaseVersion() => DatabaseRawFunctions.GetDatabaseVersion(_cp);
        /// <summary>
        /// This is the only answer not read from the server: a constant version that callers can
        /// compare with GetDatabaseVersion.
        /// </summary>
        public int GetAppRequireVersion() => DatabaseConstants.APP_REQUIRE_VERSION;
        public int GetMaxDocumentVersion() => DatabaseRawFunctions.GetMaxDocumentVersion(_cp);
        /// <summary>
        /// These three pass only _cp.Connection, while the others pass the whole parameters.
        /// </summary>
        public bool IsDatabaseReadOnly() => DatabaseRawFunctions.IsDatabaseReadOnly(_cp.Connection);
        public bool HasUserPermissions() => DatabaseRawFunctions.HasUserPermissions(_cp.Connection);
        public string GetCurrentServerLogin() => DatabaseRawFunctions.GetCurrentServerLogin(_cp.Connection);
        public DateTime GetUTCDateTime() => DatabaseRawFunctions.GetUTCDateTime(_cp);
        public string GetMachineName() => DatabaseRawFunctions.GetMachineName(_cp);
        public (bool exists, bool hasPassword) HasAdminUser() => DatabaseRawFunctions.HasAdminUser(_cp);
        public List<string> GetConnectedUsers(string uid = null) => DatabaseRawFunctions.GetConnectedUsers(_cp, uid);
    }
}
