/*
 * Holds the server's license reply, which Newtonsoft.Json fills by field name: the server time,
 * active and blocked licenses, and order states, with each license able to say where its database
 * lives.
 */
using DalbeBex.Database;
using DalbeBex.Webservice.Additives;
using BridaZa.ElementySystemu.License.Status;
using static BridaZa.ElementySystemu.License.Status.OrdersHistory;
using BridaZa.Stuff.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace BridaZa.ElementySystemu.License.Com
{
    // Na podstawie https://json2csharp.com/, a później zmienione

    internal class LicComLicensesDataJson
    {
        /// <summary>
        /// Converted with UnixTimestampConverter, as are validFrom and validTo below.
        /// </summary>
        [JsonConverter(typeof(UnixTimestampConverter))]
        public DateTime serverTime;
        public LicComModuleLicense[] licenses;
        public LicComOrderServerState[] orders;
        public LicComModuleLicense[] blockedLicenses;

        /// <summary>
        /// Does the same as a direct ToObject call, so mapping errors reach the caller unwrapped,
        /// unlike in LicCom.LoadLicenses.
        /// </summary>
        public static LicComLicensesDataJson DeserializeFromJObject(JObject jObject)
        {
            return jObject.ToObject<LicComLicensesDataJson>();
        }
    }

    internal class LicComModuleLicense
    {
        public int id;
        public string? licenseIdentifier;
        public string? displayName;
        public string? moduleSymbol;
        [JsonConverter(typeof(UnixTimestampConverter))]
        public DateTime validFrom;
        [JsonConverter(typeof(UnixTimestampConverter))]
        public DateTime validTo;
        public string? appVerMin;
        public string? appVerMax;
        public string? licenseType;
        public string? institutionName;
        public string? docSignature;
        public string? orderGUID;
        public string? dbIdentifier;
        public BasicOrderData? order;

        /// <summary>
        /// Maps the license type code: "T" and "L" give Local, "U" and "S" give Server, and any
        /// other code, null included, throws LicWrongGetDatabaseLocationFromLicCom.
        /// </summary>
        public DatabaseLocation GetDatabaseLocation()
        {
            switch (licenseType)
            {
                case "T": //Uczelnie Treningowy / Training
                case "L": //Uczelnie komercyjny / Commercial
                    return DatabaseLocation.Local;
                case "U": //Użytkowy / User
                case "S": //Szkoleniowy / Training
                    return DatabaseLocation.Server;
                default:
                    throw new KException(ErrorCodes.LicWrongGetDatabaseLocationFromLicCom);
            }
        }
    }

    /// <summary>
    /// One order's state from the server reply, keyed by orderGUID; state and stateInfo stay raw
    /// strings.
    /// </summary>
    internal class LicComOrderServerState
    {
        public int id;
        public string? orderGUID;
        public string? state;
        public string? stateInfo;
        public string? invoiceNumber;
    }
}
