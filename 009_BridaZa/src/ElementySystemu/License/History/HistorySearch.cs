using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.Stuff.General.Licenses;
using System.Linq;

namespace BridaZa.ElementySystemu.License.History {
	/// <summary>
	/// Przypisanie wytycznych do pojedynczej próby znalezienia numeru faktury.
	/// Nie jest klasą statyczna celowo.
	/// </summary>
	class HistorySearch
	{
		public OrdersHistory OrdersHistory;
		public HistorySearch(OrdersHistory ordersHistory)
		{
			OrdersHistory = ordersHistory;
		}

		/// <summary>
		/// Szuka najświeższego zamówienia, które dotyczyło wskazanego modułu.
		/// </summary>
		/// <param name="moduleCode"></param>
		/// <returns></returns>
		public string FindPreviousInvoiceNumber(LicenseModuleCode moduleCode) {
			// Orders are assumed to be stored oldest first, so walking backwards returns the
			// newest match.
			var ordersList = OrdersHistory.Orders.ToList();
			for (int i = ordersList.Count - 1; i >= 0; i -= 1) {
				var order = ordersList[i].OrderData;
				var invoice = order.FindInvoiceNumberByModule(moduleCode);
				// An empty string is a real answer here and stops the search. Only null moves on
				// to older orders.
				if (invoice != null) { // uwaga: to nie to samo co string.Empty, bo mozna ustawic faktyje bez nr faktury
					return invoice;
				};
			};
			// Null means no order in the history covers this module.
			return null;
		}
	}
}
