/*
 * Holds a mutable key and value and raises PropertyChanged with "Key" or "Value" whenever a setter
 * stores a different value, so bindings to either side update.
 */
using System;
using System.ComponentModel;

namespace DalbeBex.Common.Types
{
    [Serializable]
    public class ObservableKeyValuePair<TKey, TValue> : INotifyPropertyChanged
    {
        private TKey key;
        private TValue value;

        public TKey Key
        {
            get => key;
            set
            {
                // object.Equals handles null on either side; assigning an equal value raises no
                // event.
                if (object.Equals(key, value))
                {
                    return;
                }

                key = value;
                OnPropertyChanged("Key");
            }
        }

        public TValue Value
        {
            get => value;
            set
            {
                if (object.Equals(this.value, value))
                {
                    return;
                }

                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Keeps subscribed handlers out of binary serialization of the pair.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged(string? name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
