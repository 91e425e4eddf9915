/*
 * Exception for web service errors, holding at most a message.
 */
namespace BridaZa.WebserviceManager.Exceptions
{
    using System;
    [Serializable()]
    internal class BridazaWebserviceException : Exception
    {
        public BridazaWebserviceException() : base() { }
        public BridazaWebserviceException(string message) : base(message) { }
    }





}
