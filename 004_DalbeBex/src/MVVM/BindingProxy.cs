/*
 * Holds any value in the Object dependency property. As a Freezable it can sit in resources and
 * still take bindings.
 */
using System;
using System.Windows;

namespace DalbeBex.MVVM
{
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable needs this factory for cloning; it returns an empty instance.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Object
        {
            get { return GetValue(ObjectProperty); }
            set { SetValue(ObjectProperty, value); }
        }

        public static readonly DependencyProperty ObjectProperty =
                               DependencyProperty.Register("Object", typeof(object),
                                            typeof(BindingProxy), new PropertyMetadata(null));
    }
}
