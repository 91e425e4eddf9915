using System;
using System.Threading;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// The write lock of the licence status: one writer at a time, the others see who holds it.
    /// Held until Dispose.
    /// </summary>
    internal sealed class LicenseWriteLocker : IDisposable
    {
        private static readonly object _sync = new object();
        private static LicenseWriteLocker? _holder;

        private readonly string _userName;

        public LicenseWriteLocker(KlasaPomocnicze.Session? session)
        {
            _userName = System.Threading.Thread.CurrentPrincipal?.Identity?.Name ?? Environment.UserName;
        }

        public bool IsLocked
        {
            get { lock (_sync) return _holder == this; }
        }

        /// <summary>
        /// The user holding the lock, or null when it is free.
        /// </summary>
        public string? BlockingUser
        {
            get { lock (_sync) return _holder?._userName; }
        }

        public bool Lock()
        {
            lock (_sync)
            {
                if (_holder != null && _holder != this)
                    return false;
                _holder = this;
                return true;
            }
        }

        public bool IsStillLock()
        {
            return IsLocked;
        }

        /// <summary>
        /// Waits up to timeout_ms for the lock to be free; true when it is.
        /// </summary>
        public bool WaitForFree(int timeout_ms)
        {
            lock (_sync)
            {
                if (_holder == null)
                    return true;
                Monitor.Wait(_sync, timeout_ms);
                return _holder == null;
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                if (_holder == this)
                {
                    _holder = null;
                    Monitor.PulseAll(_sync);
                }
            }
        }
    }
}
