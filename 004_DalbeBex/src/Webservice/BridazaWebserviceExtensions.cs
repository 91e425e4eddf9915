/*
 * Runs a delegate on the thread that owns a WPF element. It calls the delegate directly when the
 * caller is already on that element's dispatcher thread. Otherwise it hands the delegate to
 * Dispatcher.Invoke, which blocks the caller until the UI thread has run it.
 */
using System;
using System.Windows;

namespace DalbeBex.Webservice
{
    public static class BridazaWebserviceExtensions
    {
        public static void InvokeIfRequired(this UIElement control, Action action)
        {
            object[] parameters = new object[0];
            if (control.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
            {
                action();
            }
            else
            {
                control.Dispatcher.Invoke(action, parameters);
            }
        }
        public static void InvokeIfRequired<T, D>(this UIElement control, UpdateUIDelegate<T, D> action, T parameter, D parameter2)
        {
            if (control.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
            {
                action(parameter, parameter2);
            }
            else
            {
                // The two values go into the argument array in the same order as in the direct
                // call, so the delegate sees the same arguments on either path.
                control.Dispatcher.Invoke(action, new object[] { parameter, parameter2 });
            }
        }

    }
}
