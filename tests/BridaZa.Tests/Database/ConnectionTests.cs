/*
 * Checks the connection strings that the factory builds from ConnectionProperties. Each string is
 * parsed back with SqlConnectionStringBuilder, so the tests read single fields instead of
 * comparing text. Remote builds properties for a named server with either Windows or SQL login,
 * and the LocalDB case attaches a database file instead. The last test wraps a counting factory to
 * show that the remembering factory caches one string per connection type.
 */
using BridaZa.Database.Connection;
using System.Data.SqlClient;
using Xunit;

namespace BridaZa.Tests.Database
{
    public class ConnectionTests
    {
        /// <summary>
        /// The arguments, in order: the LocalDB flag, server, database, integrated-login flag,
        /// login, password, normal timeout 15, session timeout 30, LocalDB instance and database
        /// file.
        /// </summary>
        private static ConnectionProperties Remote(bool integrated) =>
            new ConnectionProperties(false, "srv\\SQL", "bridaza", integrated, "user", "secret", 15, 30, "(LocalDB)\\MSSQLLocalDB", null);

        [Fact]
        public void RemoteServerWithSqlLoginOpensTheDatabase()
        {
            var b = new SqlConnectionStringBuilder(new ConnectionStringFactory(Remote(false)).GetConnectionString());
            Assert.Equal("srv\\SQL", b.DataSource);
            Assert.Equal("bridaza", b.InitialCatalog);
            Assert.False(b.IntegratedSecurity);
            Assert.Equal("user", b.UserID);
            Assert.Equal("secret", b.Password);
            Assert.Equal(15, b.ConnectTimeout);
        }

        [Fact]
        public void WithoutDBLeavesTheDatabaseOutAndSessionUsesItsTimeout()
        {
            var factory = new ConnectionStringFactory(Remote(true));
            var wdb = new SqlConnectionStringBuilder(factory.GetConnectionString(ConnectionStringType.WithoutDB));
            // WithoutDB leaves Initial Catalog empty, and integrated login leaves User ID empty
            // even though a login was given.
            Assert.Equal("", wdb.InitialCatalog);
            Assert.True(wdb.IntegratedSecurity);
            Assert.Equal("", wdb.UserID);
            // The Session type takes the second timeout, 30, not the normal 15.
            Assert.Equal(30, new SqlConnectionStringBuilder(factory.GetConnectionString(ConnectionStringType.Session)).ConnectTimeout);
        }

        [Fact]
        public void LocalDBAttachesItsFileOnTheLocalInstance()
        {
            var cp = new ConnectionProperties(true, "srv", "bridaza", false, "user", "secret", 15, 30, "(LocalDB)\\MSSQLLocalDB", "C:\\data\\bridaza.mdf");
            var b = new SqlConnectionStringBuilder(new ConnectionStringFactory(cp).GetConnectionString());
            // The LocalDB instance replaces the server, and integrated login is used even though
            // the properties ask for a SQL login.
            Assert.Equal("(LocalDB)\\MSSQLLocalDB", b.DataSource);
            Assert.Equal("C:\\data\\bridaza.mdf", b.AttachDBFilename);
            Assert.True(b.IntegratedSecurity);
        }

        [Fact]
        public void RememberedFactoryAsksTheWrappedFactoryOncePerType()
        {
            var inner = new CountingFactory();
            var remembered = new RememberedConnectionStringFactory(inner);
            remembered.GetConnectionString();
            remembered.GetConnectionString();
            remembered.GetConnectionString(ConnectionStringType.WithoutDB);
            // The two Normal calls reach the inner factory once and WithoutDB reaches it once
            // more, giving 2 calls.
            Assert.Equal(2, inner.Calls);
        }

        private class CountingFactory : IConnectionStringFactory
        {
            public int Calls;
            public ConnectionProperties ConnectionProperties => null;
            /// <summary>
            /// Each call returns a different string, so a cached result can be told apart from a
            /// fresh one.
            /// </summary>
            public string GetConnectionString(ConnectionStringType type = ConnectionStringType.Normal) => "Data Source=x" + ++Calls;
        }
    }
}
