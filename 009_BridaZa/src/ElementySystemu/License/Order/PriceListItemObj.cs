/*
 * Holds one price-list entry, a license for one module or a pack of modules, with a price and an
 * optional older price and note; the two derived properties carry ScriptIgnore so
 * JavaScriptSerializer leaves them out when serializing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace BridaZa.ElementySystemu.License.Order
{
    /// <summary>
    /// Typ licencji -> Single-User / Server.
    /// </summary>
    public class PriceListItemObj
    {
        public int id { get; set; }
        public string licenseType { get; set; }

        public string displayName { get; set; }

        public string[] moduleSymbols { get; set; }
        
        /// <summary>
        /// "S" selects a server installation; any other value, including null, selects stand-alone.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public LicenseOrder.InstallationTargets InstallTarget
        {
            get { return licenseType == "S" ? LicenseOrder.InstallationTargets.Server : LicenseOrder.InstallationTargets.StandAlone; }
        }

        /// <summary>
        /// True for two or more module symbols.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public bool IsPack { get { return moduleSymbols.Length > 1; } }

        public int periodDay { get; set; }

        public int price { get; set; }


        public int? priceOld { get; set; }// cena regularna przed licznymi rabatami.

        public string priceOldText { get; set; } // dodatkowy opis, np "drożej dlaczego?"

        public int idPriceListItem;

        /// <summary>
        /// Joins the symbols with a comma and a space, for example {"KORP", "DJ"} gives "KORP, DJ".
        /// </summary>
        public string GetModuleSymbolsStr()
        {
            return string.Join(", ", moduleSymbols);
        }

        public void Load(Dictionary<string, object> jsonPriceItem)
        {
        }
    }
}
