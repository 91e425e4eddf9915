/*
 * Wraps a private Dictionary and exposes it through both the generic and the non-generic
 * IDictionary interfaces, adding change notification for UI binding. Each mutating member updates
 * the inner dictionary first and then raises CollectionChanged with KeyValuePair items (Add,
 * Remove, Replace or Reset). Add, Remove and Clear also raise PropertyChanged for "Count".
 * Lookups, copying and enumeration pass straight through without events, and the non-generic
 * overloads cast their object arguments and reuse the generic members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace DalbeBex.Collections
{
    public class KObservableDictionary<TKey, TValue> : IDictionary, IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds every entry; the constructors only choose the capacity, key comparer or initial
        /// contents given to it.
        /// </summary>
        private Dictionary<TKey, TValue> dict;
        public KObservableDictionary()
        {
            dict = new Dictionary<TKey, TValue>();
        }

        public KObservableDictionary(int capacity)
        {
            dict = new Dictionary<TKey, TValue>(capacity);
        }

        public KObservableDictionary(IEqualityComparer<TKey> comparer)
        {
            dict = new Dictionary<TKey, TValue>(comparer);
        }

        public KObservableDictionary(IDictionary<TKey, TValue> collection)
        {
            dict = new Dictionary<TKey, TValue>(collection);
        }

        public KObservableDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            dict = new Dictionary<TKey, TValue>(capacity, comparer);
        }

        public KObservableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            dict = new Dictionary<TKey, TValue>(dictionary, comparer);
        }

        public TValue this[TKey key]
        {
            get
            {
                if (key == null) { throw new ArgumentNullException("key"); }
                return dict[key];
            }
            // Reads the old value first so that assigning an equal value raises nothing. A missing
            // key yields an old value of default(TValue): assigning default to it adds nothing,
            // while any other value stores the key and raises Replace with (key, default) as the
            // old item and no Count notification.
            set
            {
                if (key == null) { throw new ArgumentNullException("key"); }
                dict.TryGetValue(key, out TValue t);
                if (Equals(t, value)) { return; }
                dict[key] = value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, t)));
            }
        }

        public object this[object key]
        {
            get
            {
                if (key == null) { throw new ArgumentNullException("key"); }
                if (key is not TKey) { throw new ArgumentException("Nieprawidłowy typ klucza key"); }
                return dict[(TKey)key];
            }
            set
            {
                if (key == null) { throw new ArgumentNullException("key"); }
                if (key is not TKey) { throw new ArgumentException("Nieprawidłowy typ klucza key"); }
                // A null value is rejected here even when TValue is a reference type, because null
                // never passes the "is TValue" test; the Replace event below carries
                // KeyValuePair<object, object> items instead of the generic pair type.
                if (value is not TValue) { throw new ArgumentException("Nieprawidłowy typ wartości value"); }
                dict.TryGetValue((TKey)key, out TValue t);
                if (Equals(t, value)) { return; }
                dict[(TKey)key] = (TValue)value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new KeyValuePair<object, object>(key, value), new KeyValuePair<object, object>(key, t)));
            }
        }

        public ICollection<TKey> Keys => dict.Keys;

        public ICollection<TValue> Values => dict.Values;

        public int Count => dict.Count;

        public bool IsReadOnly => false;

        public bool IsFixedSize => true;

        ICollection IDictionary.Keys => dict.Keys;

        ICollection IDictionary.Values => dict.Values;

        public bool IsSynchronized => false;

        public object SyncRoot => null;

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An existing key is routed through the indexer, so Add never throws on a duplicate and
        /// instead acts as an update raising Replace; only a new key raises Add followed by Count.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            if (dict.ContainsKey(key))
            {
                this[key] = value;
                return;
            }
            dict.Add(key, value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Direct casts: arguments of the wrong type throw InvalidCastException before anything is
        /// stored.
        /// </summary>
        public void Add(object key, object value)
        {
            Add((TKey)key, (TValue)value);
        }

        public void Clear()
        {
            // Reset and Count are raised even when the dictionary was already empty.
            dict.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Resolves to the LINQ Contains, which defers to the dictionary's own ICollection
            // implementation, so key and value must both match.
            return dict.Contains(item);
        }

        public bool Contains(object key)
        {
            return dict.ContainsKey((TKey)key);
        }

        public bool ContainsKey(TKey key)
        {
            return dict.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)dict).CopyTo(array, arrayIndex);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)dict).CopyTo(array, index);
        }

        /// <summary>
        /// The enumerator comes straight from the inner dictionary, so changing this object while
        /// enumerating throws as it does for a plain Dictionary.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return dict.GetEnumerator();
        }

        public bool Remove(TKey key)
        {
            // The value is read before removal so the Remove event can report the whole pair; a
            // missing key returns false and raises nothing.
            if (dict.ContainsKey(key))
            {
                TValue value = dict[key];
                bool b = dict.Remove(key);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                return b;
            }
            return false;
        }

        /// <summary>
        /// Only the key is used; the pair's value is ignored, so a pair with a different value
        /// still removes the entry.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Remove(item.Key);
        }

        public void Remove(object key)
        {
            Remove((TKey)key);
        }

        public bool TryGetValue(TKey key, [MaybeNullWhen(false)] out TValue value)
        {
            return dict.TryGetValue(key, out value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dict.GetEnumerator();
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return dict.GetEnumerator();
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread after the inner dictionary has already
        /// changed.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }
}
