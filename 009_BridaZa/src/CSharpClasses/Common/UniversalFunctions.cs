/*
 * Holds small unrelated helpers: bounds-tolerant substring extensions, the entry assembly's
 * folder, byte array concatenation, a forced garbage collection and a lock-guarded shared random
 * generator. WaitCursor shows the WPF wait cursor for the span of a using block and puts back the
 * previous override on Dispose. On threads that are not STA, both steps do nothing.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Threading;

using System.Security.Cryptography;

namespace CSharpClasses.Common
{
    public static class UniversalFunctions
    {
        #region Main/Other

        #region String

        public static String SubstringWE(this String str, Int32 startIndex, Int32 length = Int32.MaxValue)
        {
            // A negative start or length, or a start past the end, yields an empty string instead
            // of an exception. A start equal to the length also gives an empty string, and the
            // length is clamped to the characters that remain.
            if (startIndex < 0 || length < 0 || startIndex > str.Length)
                return String.Empty;
            return str.Substring(startIndex, length > str.Length - startIndex ? str.Length - startIndex : length);
        }

        public static String SubStringSTAAD(this String str, Int32 startIndex, Int32 length = Int32.MaxValue)
        {
            if (startIndex < 0 || length < 0 || startIndex > str.Length)
                return String.Empty;
            // When the requested length fits, one character is given up for the ellipsis U+2026,
            // so "abcdef" with start 0 and length 4 gives "abc…". A longer length returns the
            // whole rest with no ellipsis.
            if (length <= str.Length - startIndex)
                return str.SubstringWE(startIndex, length - 1) + (Char)0x2026;
            else
                return str.SubstringWE(startIndex, length);
        }
        #endregion

        #region Directories

        public static String GetAppDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        #endregion

        #region ByteArray

        public static Byte[] ConcatByteArray(Byte[] first, Byte[] second)
        {
            var rv = new Byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, rv, 0, first.Length);
            Buffer.BlockCopy(second, 0, rv, first.Length, second.Length);
            return rv;
        }

        public static Byte[] ConcatByteArrays(params Byte[][] arrays)
        {
            // The total size is computed first so one allocation holds every array, and the arrays
            // are copied in argument order at a running offset.
            var rv = new Byte[arrays.Sum(x => x.Length)];
            var offset = 0;
            foreach (var array in arrays)
            {
                Buffer.BlockCopy(array, 0, rv, offset, array.Length);
                offset += array.Length;
            }
            return rv;
        }

        #endregion

        #region GC
        public static void TriggerGC()
        {
            GC.Collect();
            // Waiting for finalizers and then collecting again also reclaims objects that only
            // became unreachable once their finalizers ran.
            GC.WaitForPendingFinalizers();
            GC.Collect(); 
        }
        #endregion

        #endregion

        #region Randomized

        // Singleton rand
        private static readonly Random _randomGenerator = new Random();
        private static readonly object _randomLock = new Object();

        // Calls are now thread safe
        public static Int32 RandomIntSafe(Int32 min, Int32 max)
        {
            // System.Random is not thread-safe, so every caller shares one instance under the
            // lock. As with Random.Next, max is exclusive.
            lock (_randomLock) return _randomGenerator.Next(min, max);
        }

        #endregion
    }

    public class WaitCursor : IDisposable
    {
        private Cursor _previousCursor;
    
        public WaitCursor()
        {
            // Make sure the current thread is STA thread. Otherwise the following code will throw NotSuportedException.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                return;
    
            // Saved so Dispose can put back whatever override was active before, including null
            // for none.
            _previousCursor = Mouse.OverrideCursor;
    
            Mouse.OverrideCursor = Cursors.Wait;
        }

    
        #region IDisposable Members
    
        public void Dispose()
        {
            // Make sure the current thread is STA thread. Otherwise the following code will throw NotSuportedException.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                return;
    
            Mouse.OverrideCursor = _previousCursor;
        }

        #endregion
    }

}
