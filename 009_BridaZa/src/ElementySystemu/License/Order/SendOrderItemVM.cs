/*
 * Exposes one order item to the view as read-only properties that read the wrapped model on every
 * get; nothing is set, so no change notifications are raised.
 */
using DalbeBex.Database;
using BridaZa.ElementySystemu.License.Status;
using Prism.Mvvm;
using BridaZa.Stuff.General.Licenses;

namespace BridaZa.ElementySystemu.License.Order
{
	public class SendOrderItemVM : BindableBase
	{
		LicenseOrderData.SendOrderItem _model;
		public SendOrderItemVM(LicenseOrderData.SendOrderItem model)
		{
			_model = model;
		}

		public string ModuleName
		{
			get { return _model.displayName; }
		}

		public string Period
		{
			get { return _model.GetPeriodText(); }
		}

		public int Price
		{
			get { return _model.price; }
		}

		public string InvoiceNumber
		{
			get { return _model.invoiceNumber; }
		}
	}
}
