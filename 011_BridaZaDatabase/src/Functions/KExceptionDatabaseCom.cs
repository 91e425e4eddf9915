/*
 * Adds an internal KException subtype whose three constructors pass an error code, plus an
 * optional inner exception or integer sub-code, straight to the base.
 */
using System;
using BridaZa.Stuff.Exceptions;

namespace BridaZa.Database.Functions
{
    internal class KExceptionDatabaseCom : KException
    {
        public KExceptionDatabaseCom(ErrorCodes errorCode) : base(errorCode)
        {
        }

        public KExceptionDatabaseCom(ErrorCodes errorCode, Exception innerException) : base(errorCode, innerException)
        {
        }

        public KExceptionDatabaseCom(ErrorCodes errorCode, int subErrorCode) : base(errorCode, subErrorCode)
        {
        }
    }
}
