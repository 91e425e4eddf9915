/*
 * Exception that carries an ErrorCodes value. Its message is "E", then the numeric code padded to
 * at least three digits, a colon, and text looked up under "err" plus the code's enum name, with
 * "(brak)" passed as the lookup's default. For example, code value 7 gives the prefix "E007".
 */
using System;
using BridaZa.Resources.Lang;

namespace BridaZa.ElementySystemu.Exceptions
{
    public class BridazaException : Exception
    {
        public ErrorCodes ErrorCode;

        public BridazaException(ErrorCodes errorCode)
            : base(_mmessage(errorCode))
        {
            this.ErrorCode = errorCode;
        }

        static string _mmessage(ErrorCodes errorCode)
        {
            return string.Format("E{0:D3}: {1}", (int)errorCode, TextDict.GetText("err" + errorCode.ToString(), null, "(brak)"));
        }
    }
}
