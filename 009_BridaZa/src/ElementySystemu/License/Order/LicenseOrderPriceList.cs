/*
 * Holds the license order price list read from JSON, checks every item, and looks up prices by
 * install target, display name and period in days; LoadDefault reads the offline list from
 * embedded resources.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using BridaZa.Properties;
using DalbeBex.Database;
using BridaZa.Stuff.Exceptions;

namespace BridaZa.ElementySystemu.License.Order
{
	// pozycja rozwijanej listy (ilosc dostepnych pacjentow dla licencji)
	public class PatientsRangeItem
	{
		public string Text { get; set; }
		public int Value { get; set; }
		public PatientsRangeItem(string text, int value)
		{
			Text = text;
			Value = value;
		}
		/// <summary>
		/// Returning Text lets a drop-down list show the label while Value carries the patient
		/// count.
		/// </summary>
		public override string ToString()
		{
			return Text;
		}
	}

	public class LicenseOrderPriceList
	{
		public const int DAYS_OF_1_YEAR = 365;
		public const int DAYS_OF_2_YEAR = 730;
		public const int DAYS_OF_3_YEAR = 1095;
		public List<PriceListItem> Items;
		public int ver;
		public DateTime elapsed;

		public void LoadFromJson(JObject orderPriceListJson)
		{
			// Only the presence of the items key is checked here; each item is checked below, and
			// the second argument tells which check failed.
			if (orderPriceListJson["items"] == null)
			{
				throw new KException(ErrorCodes.INCORRECT_SERVER_DATA, 1);
			}
			// Deserializes into a temporary instance and copies only Items and elapsed, so ver
			// keeps its current value.
			LicenseOrderPriceList items = orderPriceListJson.ToObject<LicenseOrderPriceList>();
			Items = items.Items;
			elapsed = items.elapsed;
			foreach (PriceListItem pli in Items)
			{
				if (pli.moduleSymbols == null)
					throw new KException(ErrorCodes.INCORRECT_SERVER_DATA, 2);
				if (pli.moduleSymbols.Length == 0)
					throw new KException(ErrorCodes.INCORRECT_SERVER_DATA, 3);
				if (string.IsNullOrEmpty(pli.displayName))
					throw new KException(ErrorCodes.INCORRECT_SERVER_DATA, 4);
			}
		}

		public PriceListItem FindPriceItem(DatabaseLocation installTarget, string displayName, int periodDay)
		{
			// Returns the first exact match, or null when none matches; display names are compared
			// case-sensitively.
			return Items.Find(i => i.InstallTarget == installTarget && i.displayName == displayName && i.periodDay == periodDay);
		}

		public int FindPrice(DatabaseLocation installTarget, string displayName, int periodDay)
		{
			PriceListItem pli = FindPriceItem(installTarget, displayName, periodDay);
			if (pli != null)
				return pli.price;
			// -1 signals that no item matched.
			return -1;
		}

		public static LicenseOrderPriceList LoadDefault()
		{
			LicenseOrderPriceList result = new LicenseOrderPriceList();
			JObject rjson = JsonConvert.DeserializeObject<JObject>(Properties.Resources.price_list_offline);
			// The resource JSON must hold a priceList object, whose items go through the same
			// checks as server data.
			result.LoadFromJson((JObject)rjson["priceList"]);
			return result;
		}
	}

	public class PriceListItem
	{
		public int idPriceListItem;
		public int id { get; set; }
		public string licenseType { get; set; }
		public string displayName { get; set; }
		public string[] moduleSymbols { get; set; }
		public int periodDay { get; set; }
		public int price { get; set; }
		public int? priceOld { get; set; }
		public string priceOldText { get; set; }
		public string subiektProductSymbol { get; set; }

		[JsonIgnore]
		public DatabaseLocation InstallTarget
		{
			get
			{
				// Only "S" maps to Server. Any other value, including null, counts as Local.
				return licenseType == "S" ? DatabaseLocation.Server : DatabaseLocation.Local;
			}
		}

		[JsonIgnore]
		public bool IsPack
		{
			get
			{
				// Throws if moduleSymbols is null, which LoadFromJson rejects for loaded items.
				return moduleSymbols.Length > 1;
			}
		}

		public string GetModuleSymbolsStr()
		{
			return string.Join(", ", moduleSymbols);
		}
	}
}
