using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using KDocuments.BridaZa.Schema.Primitives;
using Prism.Mvvm;

namespace KDocuments.BridaZa.Schema.DocumentElements
{
    /// <summary>
    /// Node of a card definition tree: knows its Parent, finds its ancestors and copies its
    /// properties onto a clone.
    /// </summary>
    public abstract class Cloneable : BindableBase
    {
        private SchemaElementChanged parent;

        [XmlIgnore]
        public SchemaElementChanged Parent
        {
            get => parent;
            set => SetProperty(ref parent, value, OnParentChanged);
        }

        protected virtual void OnParentChanged()
        {
        }

        /// <summary>
        /// The nearest ancestor of type T, starting from Parent; null when there is none.
        /// </summary>
        public T FindParent<T>() where T : class
        {
            for (var p = Parent; p != null; p = p.Parent)
            {
                if (p is T found)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Copies every public property that this object reads and dest writes under the same name,
        /// but for the names given. Values are shared, not cloned.
        /// </summary>
        public void CopyPropertiesTo(object dest, params string[] notCopyProperties)
        {
            var skip = new HashSet<string>(notCopyProperties ?? Array.Empty<string>());
            var destProps = dest.GetType().GetProperties()
                .Where(x => x.GetSetMethod() != null && x.GetIndexParameters().Length == 0)
                .ToDictionary(x => x.Name);
            foreach (var sourceProp in GetType().GetProperties())
            {
                if (skip.Contains(sourceProp.Name) || sourceProp.GetGetMethod() == null || sourceProp.GetIndexParameters().Length != 0)
                    continue;
                if (destProps.TryGetValue(sourceProp.Name, out var destProp) && destProp.PropertyType.IsAssignableFrom(sourceProp.PropertyType))
                    destProp.SetValue(dest, sourceProp.GetValue(this));
            }
        }
    }
}
