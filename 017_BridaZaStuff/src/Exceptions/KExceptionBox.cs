/*
 * Reports an exception to the log file and then shows it in a modal error box with OK and a fixed
 * caption. Logging happens first, so the error is recorded even while the box blocks.
 */
using DalbeBex.Diagnostic;
using System;
using System.Diagnostics;
using System.Windows;

namespace BridaZa.Stuff.Exceptions
{
    public static class KExceptionBox
    {
        public static void Show(Exception e)
        {
            LogFile.Report(TraceEventType.Error, e);
            MessageBox.Show(e.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static string ShowWithInner(Exception e)
        {
            LogFile.Report(TraceEventType.Error, e);
            // When there is an inner exception, its whole chain is put in parentheses. For
            // example, outer "A" with inner "B" and innermost "C" gives "A (B / C)". The same text
            // is returned for the caller to reuse.
            string r = e.InnerException != null ? e.Message + " (" + e.InnerException.MessageAndInner() + ")" : e.Message;
            MessageBox.Show(r, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            return r;
        }
    }

}
