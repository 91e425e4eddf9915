/*
 * Runs a delegate on the element's dispatcher thread. It calls the delegate directly when already
 * on that thread, otherwise through a blocking Dispatcher.Invoke.
 */
using System;
using System.Windows.Threading;
using System.Windows;

namespace DalbeBex.Webservice
{
	public static class BridazaWebserviceExtensions
	{
		public static void InvokeIfRequired(this UIElement control, Action action)
		{
			var parameters = new object[] { };
			if (control.Dispatcher.CheckAccess()) {
				action.Invoke();
			}
			else {
				// Invoke is synchronous, so the calling thread waits until the UI thread has
				// finished the action.
				control.Dispatcher.Invoke(action, parameters);
			}
		}
		public static void InvokeIfRequired<T, D>(this UIElement control, UpdateUIDelegate<T, D> action, T parameter, D parameter2)
		{
			if (control.Dispatcher.CheckAccess()) {
				action(parameter, parameter2);
			}
			else {
				control.Dispatcher.Invoke(action, new object[] { parameter, parameter2 });
			}
		}
	}
}
