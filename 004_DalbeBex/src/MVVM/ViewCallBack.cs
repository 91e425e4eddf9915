using System;
namespace DalbeBex.MVVM
{
	/// <summary>
	/// Klasa do informowania dolnej warstawy o jakiejś operacji wykonywanej w widoku.
	/// Implementacja tego obiektu w warstwie VM jako właściwość i wywołanie callback.Invoke(sender, data).
	/// </summary>
	public class ViewCallback
	{
		public event EventHandler<ViewCallbackEventArgs> Callback;

		/// <summary>
		/// Returns whatever a subscriber left in e.Result. With no subscribers, nothing sets it.
		/// </summary>
		public virtual object Invoke(object sender, object data)
		{
			ViewCallbackEventArgs e = new ViewCallbackEventArgs(data);
			Callback?.Invoke(sender, e);
			return e.Result;
		}
	}
}
