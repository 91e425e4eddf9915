using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace KDocuments.BridaZa.Schema.Primitives
{
    /// <summary>
    /// Element of a card definition that tracks whether it was changed: a change marks the element
    /// and every ancestor, accepting the changes clears the element and all of its children.
    /// </summary>
    public abstract class SchemaElementChanged : Cloneable
    {
        private bool isChanged;

        [XmlIgnore]
        public bool IsChanged
        {
            get => isChanged;
            set
            {
                if (value)
                    SetIsChanged();
                else
                    AcceptChanged();
            }
        }

        public void SetIsChanged()
        {
            isChanged = true;
            OnIsChanged();
        }

        public void AcceptChanged()
        {
            isChanged = false;
            OnIsChanged();
        }

        /// <summary>
        /// Passes a change up to the parent, and an acceptance down to the children.
        /// </summary>
        public virtual void OnIsChanged()
        {
            if (IsChanged)
            {
                if (Parent != null && !Parent.IsChanged)
                    Parent.SetIsChanged();
            }
            else
            {
                foreach (var child in GetChildren() ?? Enumerable.Empty<SchemaElementChanged>())
                    child?.AcceptChanged();
            }
            RaisePropertyChanged(nameof(IsChanged));
        }

        public virtual IEnumerable<SchemaElementChanged> GetChildren()
        {
            return Enumerable.Empty<SchemaElementChanged>();
        }

        /// <summary>
        /// Sets the value like SetProperty and, when it changed, marks the element changed.
        /// </summary>
        protected bool SetPropertyWithChanged<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            return SetPropertyWithChanged(ref storage, value, null, propertyName);
        }

        protected bool SetPropertyWithChanged<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref storage, value, onChanged, propertyName))
                return false;
            SetIsChanged();
            return true;
        }
    }
}
