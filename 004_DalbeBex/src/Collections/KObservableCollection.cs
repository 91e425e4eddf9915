using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;

namespace DalbeBex.Collections
{
    /// <summary>
    /// ObservableCollection that can keep items ordered by a comparison and can hold back change
    /// notifications during a batch edit.
    /// </summary>
    public class KObservableCollection<T> : ObservableCollection<T>
    {
        private bool _isInEditMode;
        readonly object _collectionLocker = new object();
        private readonly Comparison<T> _comparison;

        /// <summary>
        /// Inicjalizuje nową instancję klasy
        /// </summary>
        public KObservableCollection()
            : this(null) { }

        /// <summary>
        /// Inicjalizuje nową instancję klasy
        /// </summary>
        /// <param name="comparison">Metoda <see cref="Comparison{T}"/> używana do porównywania</param>
        public KObservableCollection(Comparison<T> comparison)
        {
            // Lets WPF views accept change notifications raised off the UI thread; WPF takes
            // _collectionLocker while it reads the collection.
            BindingOperations.EnableCollectionSynchronization(this, _collectionLocker);
            if (comparison != null)
                Sort(comparison);
            this._comparison = comparison;
        }

        /// <summary>
        /// Inicjalizuje nową instancję klasy
        /// </summary>
        /// <param name="collection">Instancja <see cref="IEnumerable{T}"/> używana do skopiowania elementów do nowej kolekcji</param>
        /// <param name="comparison">Metoda <see cref="Comparison{T}"/> używana do porównywania</param>
        public KObservableCollection(IEnumerable<T> collection, Comparison<T> comparison)
            : base(collection)
        {
            BindingOperations.EnableCollectionSynchronization(this, _collectionLocker);
            // base(collection) copies the items without going through InsertItem, so they have to
            // be sorted here.
            if (comparison != null)
                Sort(comparison);
            this._comparison = comparison;
        }

        /// <summary>
        /// Wstawia element do kolekcji w określonym indeksie.
        /// </summary>
        /// <param name="index">Indeks</param>
        /// <param name="item">Element do wstawienia</param>
        /// <remarks>Jeżeli została wcześniej ustawiona właściwość <see cref="Comparison{T}"/> to indeks zostanie zignorowany</remarks>
        protected override void InsertItem(int index, T item)
        {
            // Inserts before the first element that compares greater, so equal items keep their
            // insertion order. If none is greater, the caller's index is used, which for Add is
            // Count (the end).
            if (_comparison != null)
            {
                for (var i = 0; i < Count; i++)
                {
                    if (_comparison(base[i], item) > 0)
                    {
                        base.InsertItem(i, item);
                        return;
                    }
                }
            }
            base.InsertItem(index, item);
        }

        public void StartEdit()
        {
            // While set, every CollectionChanged event is dropped, including the Move and Reset
            // events from Sort. PropertyChanged for Count and the indexer still fires.
            _isInEditMode = true;
        }

        public void StopEdit()
        {
            // Must be cleared before the events below are raised, or OnCollectionChanged would
            // swallow them.
            _isInEditMode = false;

            // While blocked, a handler that changes the collection gets InvalidOperationException
            // if more than one handler is attached.
            using (BlockReentrancy())
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_isInEditMode)
                base.OnCollectionChanged(e);
        }
        /// <summary>
        /// Sortuje elementy w całej kolekcji.
        /// </summary>
        /// <remarks>Pierwszeństwo ma Comparison</remarks>
        public void Sort(Comparison<T> comparison)
        {
            // List.Sort is not stable, so equal items may swap. Each element is then moved into
            // place, raising a Move event per step and a final Reset.
            var toSorted = new List<T>(this);
            toSorted.Sort(comparison);
            for (var i = 0; i < toSorted.Count; i++)
            {
                // Searched from i onwards, so an equal item already placed before i is not moved away.
                var oldIndex = i;
                while (!EqualityComparer<T>.Default.Equals(this[oldIndex], toSorted[i]))
                    oldIndex++;
                Move(oldIndex, i);
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
