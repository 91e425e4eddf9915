/*
 * Keeps an ordered collection of settings in which each Code may appear once. Adding a duplicate
 * code throws, and Contains and Remove match items by reference.
 */
using BridaZa.Stuff.Services.Modules.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace BridaZa.Stuff.Services.Modules {
    public class BridaZaSettingsCollection : ICollection<IBridaZaSetting>, IEnumerable<IBridaZaSetting> {
        private List<IBridaZaSetting> _modules = new List<IBridaZaSetting>();

        public IBridaZaSetting this[int index] => _modules[index];
        public int Count => _modules.Count;
        public bool IsReadOnly => true;

        public void Add(IBridaZaSetting item) {
            // Unlike the module collection, version plays no part here: any second setting with an
            // existing code is refused, whatever else differs.
            if (_modules.Any(x => x.Code == item.Code)) {
                throw new Exception("Ustawienie o kodzie " + item.Code + " zostały już dodany. Nie można dodać go drugi raz.");
            }
            _modules.Add(item);
        }

        public void Clear() {
            _modules.Clear();
        }

        public bool Contains(IBridaZaSetting item) {
            // With interface-typed operands, == compares references, so an equal but separate
            // setting is not found.
            return _modules.Any(x => x == item);
        }

        public void CopyTo(IBridaZaSetting[] array, int arrayIndex) {
            _modules.CopyTo(array, arrayIndex);
        }

        public IEnumerator<IBridaZaSetting> GetEnumerator() {
            return _modules.GetEnumerator();
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when that instance is not present.
        /// </summary>
        public bool Remove(IBridaZaSetting item) {
            if (_modules.Any(x => x == item)) {
                _modules.Remove(item);
                return true;
            }
            return false;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
