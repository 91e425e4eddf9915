using System;

namespace DalbeBex.Webservice.Exceptions
{
    /// <summary>
    /// The order server refuses this version of the program as too old; the message is the
    /// server's.
    /// </summary>
    public class ApplicationVersionException : Exception
    {
        public ApplicationVersionException(string message) : base(message)
        {
        }
    }
}
