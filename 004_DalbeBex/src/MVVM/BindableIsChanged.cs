/*
 * Base class for objects that track unsaved edits. SetProperty stores a differing value in a
 * backing field, marks the object changed, then raises notifications for IsChanged and for the
 * property itself. AcceptChanges clears the flag. Reads and writes of the flag take a private
 * lock, and events are raised outside it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace DalbeBex.MVVM
{
    public class BindableIsChanged : INotifyPropertyChanged, IChangeTracking
    {
        public event PropertyChangedEventHandler PropertyChanged;
        readonly object changedSyncRoot = new();

        bool isChanged;
        /// <summary>
        /// Excluded from JSON and XML serialization, so the flag reflects in-memory edits only.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public virtual bool IsChanged
        {
            get
            {
                lock (changedSyncRoot)
                {
                    return isChanged;
                }
            }
            protected set
            {
                if (this.isChanged != value)
                {
                    lock (changedSyncRoot)
                    {
                        SetChanged(value);
                    }
                    RaisePropertyChanged(nameof(IsChanged));
                }
            }
        }

        public virtual void AcceptChanges()
        {
            IsChanged = false;
        }

        /// <summary>
        /// Writes the field with no lock and no notification. Derived classes can use it to reset
        /// the flag quietly.
        /// </summary>
        protected void SetChanged(bool value)
        {
            isChanged = value;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        protected void SetProperty<T>(ref T obj, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(obj, value))
            {
                obj = value;
                IsChanged = true;
                RaisePropertyChanged(propertyName);
            }
        }
    }
}
