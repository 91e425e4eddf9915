/*
 * Database queries: emptiness, version numbers, read-only state, permissions, login, server UTC
 * time, machine name, admin-user presence and connected users.
 */
using System;
using System.Collections.Generic;

namespace BridaZa.Stuff.Database
{
    public interface IDatabaseFunctions
    {
        bool IsDatabaseEmpty();
        int GetDatabaseVersion();
        int GetAppRequireVersion();
        int GetMaxDocumentVersion();
        bool IsDatabaseReadOnly();
        bool HasUserPermissions();
        string GetCurrentServerLogin();
        DateTime GetUTCDateTime();
        string GetMachineName();
        (bool exists, bool hasPassword) HasAdminUser();
        /// <summary>
        /// The uid parameter is optional and defaults to null.
        /// </summary>
        List<string> GetConnectedUsers(string uid = null);
    }
}
