/*
 * Supplies SQL Server connections, the current UTC time and database helper functions, and can
 * create a further provider of the same kind.
 */
using BridaZa.Stuff.Database;
using System;
using System.Data.SqlClient;

namespace BridaZa.Stuff.Providers.Database
{
    public interface IConnectionProvider : IConnectionParameters
    {
        /// <summary>
        /// Zwrócenie połączenia z bazy danych.
        /// </summary>
        /// <returns></returns>
        SqlConnection GetConnection();

        DateTime GetUTCDateTime();

        IDatabaseFunctions DatabaseFunctions { get; }

        /// <summary>
        /// Returns another provider rather than a connection; GetConnection on it yields the
        /// SqlConnection.
        /// </summary>
        IConnectionProvider CreateNewConnection();
    }
}
