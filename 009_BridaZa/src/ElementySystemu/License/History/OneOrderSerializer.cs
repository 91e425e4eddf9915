/*
 * Converts one order between JSON text and OneOrderJson with Newtonsoft.Json; parsing goes through
 * JObject, so malformed text throws.
 */
using BridaZa.ElementySystemu.License.Order;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static BridaZa.ElementySystemu.License.Status.OrdersHistory;

namespace BridaZa.ElementySystemu.License.History
{
	public static class OneOrderSerializer {
		internal static OneOrderJson CreateFromJSON(string json) {
			return JObject.Parse(json).ToObject<OneOrderJson>();
		}

		
		internal static string SerializeToJSON(OneOrderJson order)
		{
			return JsonConvert.SerializeObject(order);
		}
	}
}
