/*
 * Joins the messages of an exception and all its inner exceptions into one string.
 */
using System;

namespace BridaZa.Stuff.Exceptions
{
    public static class KExceptionExtension
    {
        public static string MessageAndInner(this Exception e, string delimiter = null)
        {
            // With no inner exception, only the exception's own message is returned and no
            // delimiter is added.
            if (e.InnerException == null) return e.Message;
            if (delimiter == null)
            {
                delimiter = " / ";
            }

            string r = e.Message;
            Exception s;
            // Walks the whole chain. For example, messages "A", "B" and "C" give "A / B / C" with
            // the default delimiter.
            for (s = e.InnerException; s != null; s = s.InnerException)
            {
                r += delimiter + s.Message;
            }

            return r;
        }
    }
}
