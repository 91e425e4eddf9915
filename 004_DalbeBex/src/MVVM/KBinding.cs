using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace DalbeBex.MVVM
{
    public class KBinding
    {
        /// <summary>
        /// Tworzy binding z propertyInfo
        /// </summary>
        public static System.Windows.Data.Binding CreateBinding(PropertyInfo propertyInfo)
        {
            // "(0)" refers to the first path parameter, so the binding uses this PropertyInfo
            // directly rather than looking up a name.
            var path = new PropertyPath("(0)", propertyInfo);
            return new System.Windows.Data.Binding { Path = path };
        }

        /// <summary>
        /// Tworzy binding ze wskazaniem nazwy klasy i propertisa
        /// </summary>
        public static System.Windows.Data.Binding CreateBinding(Type type, string propertyName)
        {
            // Only public properties are found by this name.
            return CreateBinding(type.GetProperty(propertyName));
        }
    }
}
