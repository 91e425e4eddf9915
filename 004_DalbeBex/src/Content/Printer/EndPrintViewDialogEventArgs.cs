using System;

namespace DalbeBex.Content.Printer
{
    /// <summary>
    /// The print preview has closed; Printed tells whether the pages were sent to a printer.
    /// </summary>
    public class EndPrintViewDialogEventArgs : EventArgs
    {
        public bool Printed { get; }

        public EndPrintViewDialogEventArgs(bool printed)
        {
            Printed = printed;
        }
    }
}
