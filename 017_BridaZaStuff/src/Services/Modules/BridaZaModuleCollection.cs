/*
 * Keeps an ordered collection of modules and refuses a second module with the same Code and
 * Version by throwing. Contains and Remove match items by reference.
 */
using BridaZa.Stuff.Services.Modules.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace BridaZa.Stuff.Services.Modules {
    public class BridaZaModuleCollection : ICollection<IBridaZaModule>, IEnumerable<IBridaZaModule> {
        private List<IBridaZaModule> _modules = new List<IBridaZaModule>();

        public IBridaZaModule this[int index] => _modules[index];
        public int Count => _modules.Count;
        public bool IsReadOnly => true;

        public void Add(IBridaZaModule item) {
            // Only the pair must be unique, so the same code with a different version is accepted.
            if (_modules.Any(x => x.Code == item.Code && x.Version == item.Version)) {
                throw new Exception($"Moduł o kodzie {item.Code} w wersji {item.Version} został już dodany. Nie można dodać go drugi raz. ");
            }
            _modules.Add(item);
        }

        public void Clear() {
            _modules.Clear();
        }

        public bool Contains(IBridaZaModule item) {
            // With interface-typed operands, == is a reference comparison, so only the same
            // instance counts.
            return _modules.Any(x => x == item);
        }

        public void CopyTo(IBridaZaModule[] array, int arrayIndex) {
            _modules.CopyTo(array, arrayIndex);
        }

        public IEnumerator<IBridaZaModule> GetEnumerator() {
            return _modules.GetEnumerator();
        }

        /// <summary>
        /// Returns false without changing the list when that exact instance is absent.
        /// </summary>
        public bool Remove(IBridaZaModule item) {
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
