/*
 * Request bodies for the license service, an order or a license check, each stamped with a send
 * time; JsonProperty fixes their JSON keys.
 */
using DalbeBex.Webservice.Additives;
using BridaZa.ElementySystemu.License.Order;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BridaZa.ElementySystemu.License.Com
{
    // Na podstawie https://json2csharp.com/, a później zmienione

    public class LicComSendOrderData
    {
        [JsonProperty("order")]
        public LicenseOrderData? OrderData;
        [JsonConverter(typeof(UnixTimestampConverter))]
        [JsonProperty("sendTime")]
        public DateTime SendTime;
    }

    public class LicComSendCheckLicense
    {
        [JsonProperty("dbIdentifier")]
        public string? DBIdentifier;
        /// <summary>
        /// Stays null when no order needs syncing, because CheckLicense attaches the list only when
        /// it has entries.
        /// </summary>
        [JsonProperty("ordersGUIDs")]
        public List<string>? OrdersGUIDs;
        [JsonConverter(typeof(UnixTimestampConverter))]
        [JsonProperty("sendTime")]
        public DateTime SendTime;

    }
}
