using System;
using System.Collections.Generic;

namespace BridaZa.Database.Connection
{
    /// <summary>
    /// Wraps a factory and remembers each connection string it built, so one type gives the same
    /// string for the life of the wrapper.
    /// </summary>
    public class RememberedConnectionStringFactory : IConnectionStringFactory
    {
        private readonly IConnectionStringFactory _factory;
        private readonly Dictionary<ConnectionStringType, string> _remembered = new Dictionary<ConnectionStringType, string>();

        public RememberedConnectionStringFactory(IConnectionStringFactory factory)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public ConnectionProperties ConnectionProperties => _factory.ConnectionProperties;

        public string GetConnectionString(ConnectionStringType connectionStringType = ConnectionStringType.Normal)
        {
            lock (_remembered)
            {
                if (!_remembered.TryGetValue(connectionStringType, out string connectionString))
                {
                    connectionString = _factory.GetConnectionString(connectionStringType);
                    _remembered[connectionStringType] = connectionString;
                }
                return connectionString;
            }
        }
    }
}
