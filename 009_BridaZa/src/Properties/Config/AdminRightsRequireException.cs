using System;

namespace BridaZa.Properties.Config
{
    /// <summary>
    /// The machine configuration can only be read or written with administrator rights.
    /// </summary>
    public class AdminRightsRequireException : Exception
    {
        public AdminRightsRequireException(string message, Exception innerException = null) : base(message, innerException) { }
    }
}
