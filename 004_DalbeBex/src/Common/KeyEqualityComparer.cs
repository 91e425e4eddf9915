/*
 * Equality comparer that treats two objects as equal when a caller-supplied function returns equal
 * keys for them, so hash-based collections and LINQ can compare by that key.
 */
using System;
using System.Collections.Generic;

namespace DalbeBex.Common
{
    public class KeyEqualityComparer<T, TKey> : IEqualityComparer<T>
    {
        protected readonly Func<T, TKey> keyExtractor;

        public KeyEqualityComparer(Func<T, TKey> keyExtractor)
        {
            this.keyExtractor = keyExtractor;
        }

        public virtual bool Equals(T x, T y)
        {
            // Uses the key's own Equals, so a null key for x throws NullReferenceException.
            return keyExtractor(x).Equals(keyExtractor(y));
        }

        public int GetHashCode(T obj)
        {
            return keyExtractor(obj).GetHashCode();
        }
    }
}
