/*
 * Logging contract that records either a coded text message or an exception at a trace event
 * level.
 */
using System;
using System.Diagnostics;

namespace DalbeBex.Diagnostic
{
    public interface ILogFile
    {
        void Report(TraceEventType type, int code, string text);
        void Report(TraceEventType type, Exception exception);
    }
}
