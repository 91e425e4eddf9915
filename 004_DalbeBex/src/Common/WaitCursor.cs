using System;
using System.Threading;
using System.Windows.Input;

namespace DalbeBex.Common
{
    /// <summary>
    ///     When instantiated, sets the cursor to the wait cursor and when
    ///     disposed, resets the cursor to previous state.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        /// <summary>
        /// Only STA threads touch Mouse.OverrideCursor; elsewhere the object does nothing.
        /// </summary>
        public WaitCursor()
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                return;

            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        #region IDisposable Members

        /// <summary>
        /// Restores the cursor saved at construction, so nested instances must be disposed in
        /// reverse order.
        /// </summary>
        public void Dispose()
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                return;
            Mouse.OverrideCursor = _previousCursor;
        }

        #endregion
    }
}
