using BridaZa.Database.Connection;
using System;
using System.Data.SqlClient;

namespace BridaZa.Database.Functions
{
    /// <summary>
    /// Functions run on the server without opening the program's database (WithoutDB): whether
    /// the database exists, creating it, and its user access mode.
    /// </summary>
    public class DatabaseFunctionsWDB
    {
        private readonly IConnectionStringFactory _connectionStringFactory;

        public DatabaseFunctionsWDB(IConnectionStringFactory connectionStringFactory)
        {
            _connectionStringFactory = connectionStringFactory;
        }

        private string DatabaseName => _connectionStringFactory.ConnectionProperties.DatabaseName;

        private SqlConnection OpenWDB()
        {
            SqlConnection connection = new SqlConnection(_connectionStringFactory.GetConnectionString(ConnectionStringType.WithoutDB));
            connection.Open();
            return connection;
        }

        public bool DBExist()
        {
            using (SqlConnection connection = OpenWDB())
            {
                SqlCommand cmd = new SqlCommand("SELECT DB_ID(@dbname)", connection);
                cmd.Parameters.AddWithValue("@dbname", DatabaseName);
                return !(cmd.ExecuteScalar() is DBNull);
            }
        }

        /// <summary>
        /// Creates the database when the server has none of that name; for LocalDB its data file
        /// is the configured file.
        /// </summary>
        public void CreateNewDatabase()
        {
            ConnectionProperties cp = _connectionStringFactory.ConnectionProperties;
            using (SqlConnection connection = OpenWDB())
            {
                SqlCommand cmd = new SqlCommand(
                    "IF DB_ID(@dbname) IS NULL BEGIN " +
                    "DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@dbname) + " +
                    "CASE WHEN @file IS NULL THEN N'' ELSE N' ON (NAME = ' + QUOTENAME(@dbname) + N', FILENAME = ' + QUOTENAME(@file, '''') + N')' END; " +
                    "EXEC (@sql); END", connection);
                cmd.Parameters.AddWithValue("@dbname", cp.DatabaseName);
                cmd.Parameters.AddWithValue("@file", cp.LocalDB && !string.IsNullOrEmpty(cp.LocalDBFilename) ? cp.LocalDBFilename : DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// True when the database lets many users in, false in single user (or restricted) mode,
        /// null when the server has no such database.
        /// </summary>
        public bool? IsMultiUserMode()
        {
            using (SqlConnection connection = OpenWDB())
            {
                SqlCommand cmd = new SqlCommand("SELECT user_access_desc FROM sys.databases WHERE name = @dbname", connection);
                cmd.Parameters.AddWithValue("@dbname", DatabaseName);
                return cmd.ExecuteScalar() is string mode ? mode == nameof(DatabaseRawFunctions.UserAccessMode.MULTI_USER) : null;
            }
        }

        /// <summary>
        /// The server's edition and version (major.minor.build; with considerHotfixVersion also the
        /// revision of the installed hotfix).
        /// </summary>
        public string GetEngineVersion(bool considerHotfixVersion)
        {
            using (SqlConnection connection = OpenWDB())
            {
                SqlCommand cmd = new SqlCommand("SELECT CAST(SERVERPROPERTY('Edition') AS nvarchar(128)), CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(128))", connection);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    reader.Read();
                    string version = reader.GetString(1);
                    if (!considerHotfixVersion && Version.TryParse(version, out Version v))
                        version = v.ToString(3);
                    return reader.GetString(0) + " " + version;
                }
            }
        }
    }
}
