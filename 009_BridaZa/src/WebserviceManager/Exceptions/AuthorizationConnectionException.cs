/*
 * Exception for failed authorization connections, holding at most a message.
 */
namespace BridaZa.WebserviceManager.Exceptions
{
    using System;
    [Serializable()]
    internal class AuthorizationConnectionException : Exception
    {
        public AuthorizationConnectionException() : base() { }
        public AuthorizationConnectionException(string message) : base(message) { }
    }





}
