/*
 * Property-change event arguments that can also carry an optional payload object, read through
 * Data, which stays null when the one-argument constructor is used.
 */
using System.ComponentModel;

namespace DalbeBex.Controls.Events
{
    public class ModelChangedEventArgs : PropertyChangedEventArgs
    {
        protected object _data;

        public object Data
        {
            get { return _data; }
        }

        public ModelChangedEventArgs(string propertyName)
        : base(propertyName)
        {
        }

        public ModelChangedEventArgs(string propertyName, object data) : base(propertyName) => _data = data;
    }
}
