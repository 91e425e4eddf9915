using System;
using System.Windows;

namespace BridaZa.WebserviceManager.Workers
{
    /// <summary>
    /// Rozszerzenia metod <see cref="UIElement"/>
    /// </summary>
    public static class BridazaWebserviceExtensions
    {
        /// <summary>
        ///  Wywołuje akcję w wątku kontrolki.
        /// </summary>
        /// <param name="control">Kontrolka, na której wykonana ma zostać akcja.</param>
        /// <param name="action">Definicja akcji do wykonania.</param>
        public static void InvokeIfRequired(this UIElement control, Action action)
        {
            // On the UI thread the action runs inline. Otherwise Dispatcher.Invoke blocks the
            // caller until it has run, and exceptions from the action reach the caller.
            object[] invokeArgs = new object[] { };
            //Jeżeli wywołanie jest już w wątku kontrolki...
            if (control.Dispatcher.CheckAccess())
            {
                //to wykonaj akcję
                action();
                return;
            }
            control.Dispatcher.Invoke(action, invokeArgs);
        }

        /// <summary>
        ///  Wywołuje akcję z parametrami w wątku kontrolki.
        /// </summary>
        /// <param name="control">Kontrolka, na której wykonana ma zostać akcja.</param>
        /// <param name="action">Definicja akcji do wykonania.</param>
        /// <param name="parameter">Pierwszy parametr przekazywany do akcji.</param>
        /// <param name="parameter2">Drugi parametr przekazywany do akcji.</param>
        public static void InvokeIfRequired<T, D>(this UIElement control, UpdateUIDelegate<T, D> action, T parameter, D parameter2)

        {
            //Jeżeli wywołanie jest już w wątku kontrolki...
            if (control.Dispatcher.CheckAccess())
            {
                //to wykonaj akcję
                action(parameter, parameter2);
                return;
            }
            // Both parameters are boxed into an object array for the dispatcher, in the delegate's
            // order.
            control.Dispatcher.Invoke(action, new object[] { parameter, parameter2 });
        }




    }
}
