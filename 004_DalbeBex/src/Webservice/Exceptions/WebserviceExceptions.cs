/*
 * Declares two exception types, each with an empty constructor and a message constructor. Both
 * derive directly from Exception, so a catch for one does not catch the other.
 */
using System;

namespace DalbeBex.Webservice.Exceptions
{
    public class WebserviceException : Exception
    {
        public WebserviceException()
        {
        }

        public WebserviceException(string message) : base(message)
        {
        }
    }

    public class AuthorizationConnectionException : Exception
    {
        public AuthorizationConnectionException()
        {
        }

        public AuthorizationConnectionException(string message) : base(message)
        {
        }
    }
}
