using System;
using System.Windows;

namespace DalbeBex.MVVM
{
    /// <summary>
    /// EventHandler nie jest właściwością więc nie można jej używać do biundowania.
    /// 
    /// Zaletą w porównaniu do ViewCallback jest możliwość podania innego obiektu,
    /// który jest przekazywany jako ViewCallbackObjectEventArgs.ViewObject.
    /// 
    /// Robi callBack do konkretnej funkcji w danym obiekcie.
    /// 
    /// </summary>
    public class ViewCallbackObjectEventArgs : ViewCallbackEventArgs
    {
        /// <summary>
        /// Służy do związania wywoływania callback z określonym obiektem.
        /// </summary>
        public object ViewObject;

        public ViewCallbackObjectEventArgs(object data, object viewObject) : base(data)
        {
            this.ViewObject = viewObject;
        }
    }
    /// <summary>
    /// Derives from Freezable so the target element and method name can be set by binding as
    /// dependency properties, which a bare event cannot be.
    /// </summary>
    public class ViewCallbackObject : Freezable
    {
        /// <summary>
        /// Zdarzenie wywoływane przy każdym wywołaniu <see cref="Invoke"/>.
        /// </summary>
        public event EventHandler<ViewCallbackObjectEventArgs> Callback;
        public static readonly DependencyProperty CallbackElementProperty = DependencyProperty.Register(
                                                                              "CallbackElement",
                                                                              typeof(object), typeof(ViewCallbackObject),
                                                                              new PropertyMetadata(null));

        /// <summary>
        /// Jest to element zawierający funkcję, która ma być wywoływana.
        /// gdzie <see cref="CallbackMethodName"/> to nazwa funkcji string
        /// 
        /// </summary>
        public object CallbackElement
        {
            get => GetValue(CallbackElementProperty);
            set => SetValue(CallbackElementProperty, value);
        }
        public static readonly DependencyProperty CallbackMethodNameProperty = DependencyProperty.Register(
                                                                               "CallbackMethodName",
                                                                              typeof(string), typeof(ViewCallbackObject),
                                                                              new PropertyMetadata(null));
        /// <summary>
        /// Nazwa funkcji jako string  wywoływanej w <see cref="CallbackElement"/>
        /// </summary>
        public string CallbackMethodName
		{
            get => (string)GetValue(CallbackMethodNameProperty);
            set => SetValue(CallbackMethodNameProperty, value);
        }
        public static readonly DependencyProperty ViewObjectProperty = DependencyProperty.Register(
                                                                              nameof(ViewObject),
                                                                              typeof(object), typeof(ViewCallbackObject),
                                                                              new PropertyMetadata(null));


        /// <summary>
        /// Obiekt przekazywany jako <see cref="ViewCallbackObjectEventArgs.ViewObject"/>.
        /// Domyślnie null.
        /// 
        /// Po wywołaniu callback argumenty z <see cref="ViewCallbackObjectEventArgs.ViewObject"/>
        /// są przekazywane do <see cref="CallbackElement"/>.<see cref="CallbackMethodName"/>
        /// </summary>
        public object ViewObject
        {
            get => GetValue(ViewObjectProperty);
            set => SetValue(ViewObjectProperty, value);
        }

        /// <summary>
        /// Callback subscribers run first, then the named method, all sharing one args object.
        /// Either can set Result, and the method runs last, so its value wins. The method's own
        /// return value is discarded.
        /// </summary>
        public virtual object Invoke(object sender, object data)
		{
            ViewCallbackObjectEventArgs e = new ViewCallbackObjectEventArgs(data, ViewObject);
            Callback?.Invoke(sender, e);
            if (CallbackElement != null)
			{
                // The lookup uses the name only. An overloaded name throws
                // AmbiguousMatchException, and a null name throws ArgumentNullException. The
                // method must take exactly two parameters accepting (sender, e).
                System.Reflection.MethodInfo method = CallbackElement.GetType().GetMethod(CallbackMethodName);
                if (method == null)
				{
                    // The second lookup finds private or protected instance methods. Non-public
                    // static methods are never searched.
                    method = CallbackElement.GetType().GetMethod(CallbackMethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    if (method == null)
					{
                        throw new ArgumentException($"Nieprawidłowa wartość w CallbackMethodName - Nie można znaleźć metody od nazwie {CallbackMethodName} w klasie {CallbackElement.GetType().FullName} (właściwość CallbackElement).");
				    }
				}
                // Exceptions thrown inside the target method reach the caller wrapped in
                // TargetInvocationException.
                method.Invoke(CallbackElement, new object[] { sender, e  });
			}
			return e.Result;
		}

		/// <summary>
		/// Freezable uses this to create copies. A copy gets the dependency property values but not
		/// the Callback subscribers.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new ViewCallbackObject();
		}
	}
}
