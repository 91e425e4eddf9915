/*
 * An exception that carries an ErrorCodes value and an optional sub-code. Its message is built
 * before the base constructor runs: "E" plus the code padded to three digits, then the translated
 * text for "err" plus the enum name. For example, DatabaseComSelect with sub-code 2 gives "E014.2:
 * " followed by the text for "errDatabaseComSelect". Constructors without a sub-code set it to 0.
 */
using DalbeBex.Resources.Lang.TextDict;
using System;

namespace BridaZa.Stuff.Exceptions
{
    public class KException : Exception
    {
        public ErrorCodes ErrorCode;
        public int SubErrorCode;

        public KException(ErrorCodes errorCode) : base(_mmessage(errorCode))
        {
            ErrorCode = errorCode;
            SubErrorCode = 0;
        }

        public KException(ErrorCodes errorCode, int subErrorCode) : base(_mmessage(errorCode, subErrorCode))
        {
            ErrorCode = errorCode;
            SubErrorCode = subErrorCode;
        }

        public KException(ErrorCodes errorCode, Exception innerException) : base(_mmessage(errorCode), innerException)
        {
            ErrorCode = errorCode;
            SubErrorCode = 0;
        }

        static private string _mmessage(ErrorCodes errorCode)
        {
            return String.Format($"E{(int)errorCode:D3}: {LanguageDict.GetText($"err{errorCode}")}");
        }
        static private string _mmessage(ErrorCodes errorCode, int subErrorCode)
        {
            return String.Format($"E{(int)errorCode:D3}.{subErrorCode}: {LanguageDict.GetText($"err{errorCode}")}");
        }
    }
}
