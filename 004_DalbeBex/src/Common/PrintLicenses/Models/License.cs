/*
 * Holds one license record that can be filled from three sources: a license JSON plus its module
 * JSON, a dynamic module-license object, or a JSON object listing identifiers with a period in
 * days. Each loading constructor calls one loader. The loaders set different subsets of the
 * properties, so anything a loader skips stays null or zero. Validity turns either the
 * ValidFrom/ValidTo pair or the day count into display text.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using DalbeBex.Webservice.Additives;
using System.Globalization;
using System.Linq;

namespace DalbeBex.Common.PrintLicenses.Models
{
    public class License
    {
        /// <summary>
        /// Pattern used by SetParseExpireDate; only the string constructor replaces this default.
        /// </summary>
        private readonly string datetimeFormat = "yyyy-MM-dd HH:mm:ss";
        public License() { }
        public License(string datetimeFormat)
        {
            this.datetimeFormat = datetimeFormat;
        }

        public License(JToken license, JToken module)
        {
            LoadFromJson(license, module);
        }

        public License(dynamic moduleLicense)
        {
            LoadFromModuleLicense(moduleLicense);
        }
        public License(JObject licIdentifier)
        {
            LoadFromJson(licIdentifier);
        }

        public string Identifier { get; set; }
        public string DbIdentifier { get; set; }
        public DateTime? ValidFrom { get; set; }
        public DateTime? ValidTo { get; set; }
        public int ValidPeriod { get; set; }
        public string LicenseType { get; set; }
        public string ModuleSymbol { get; set; }
        public bool? Enabled { get; set; }

        public DateTime? ExpireDate { get; set; }

        public void LoadFromJson(JToken license, JToken module)
        {
            // Only this loader sets LicenseTimeZone. It records the local zone name to match the
            // local-time conversion of the timestamps below.
            LicenseTimeZone = TimeZoneInfo.Local.DisplayName;
            Identifier       =  license["licenseIdentifier"].ToString();
            // A missing or empty value leaves ValidFrom null, which makes Validity fall back to
            // the ValidPeriod day count.
            if (!String.IsNullOrEmpty(license["validFrom"]?.ToString()))
            {
                ValidFrom = WebserviceDateTimeConverter.TimestampToDateTimeLocal(license["validFrom"].ToObject<long>());
            }
            if (!String.IsNullOrEmpty(license["validTo"]?.ToString()))
            {
                ValidTo = WebserviceDateTimeConverter.TimestampToDateTimeLocal(license["validTo"].ToObject<long>());
            }
            LicenseType      =  license["licenseType"]?.ToString();
            ModuleSymbol     =  module["symbol"]?.ToString();
            // A missing "enabled" key leaves Enabled null rather than false.
            Enabled          =  license["enabled"]?.ToObject<bool>();
            DbIdentifier     =  license["dbIdentifier"]?.ToString();
            SetParseExpireDate(license["expireDate"]?.ToString());
        }

        public void LoadFromModuleLicense(dynamic moduleLicense)
        {
            Identifier       = moduleLicense.LicenseIdentifier;
            ValidFrom        = moduleLicense.ValidFrom.ToLocalTime();
            ValidTo          = moduleLicense.ValidTo.ToLocalTime();
            // Every DatabaseLocation other than "Local" maps to "S".
            LicenseType      = moduleLicense.DatabaseLocation.ToString() == "Local" ? "L" : "S";
            ModuleSymbol     = moduleLicense.ModuleSymbol;
            DbIdentifier     = moduleLicense?.order.dbIdentifier;
        }

        /// <summary>
        /// A null or non-matching string leaves ExpireDate as it was. With the default pattern, a
        /// date-only string without a time part fails the exact parse.
        /// </summary>
        private void SetParseExpireDate(string expireDate)
        {
            DateTime exDate;
            if (DateTime.TryParseExact(expireDate, datetimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out exDate))
            {
                ExpireDate = exDate;
            }
        }

        public void LoadFromJson(JObject licIdentifier)
        {            
            var identifier = new StringBuilder();            
            // Each identifier is followed by a newline, so two identifiers give two lines plus a
            // trailing newline, and a null entry adds an empty line.
            foreach (var i in licIdentifier["identifiers"])
                identifier.Append(i?.ToString()).Append("\n");
            SetParseExpireDate(licIdentifier["expireDate"]?.ToString());
            Identifier    = identifier.ToString();
            LicenseType   = licIdentifier["type"].ToString();
            ModuleSymbol  = licIdentifier["symbol"].ToString();
            // The period is a day count, and a non-numeric value makes int.Parse throw.
            ValidPeriod   = int.Parse(licIdentifier["period"].ToString());
            Enabled       = licIdentifier["identifiersIsEnabled"]?.ToObject<bool>();
        }

        public string Validity
        {
            get 
            {
                // If either bound is missing, the text comes from ValidPeriod. The paired cases
                // accept both lengths of each period, so 732 gives the same label as 730, while
                // 400 falls to the default as "400 dni".
                if (!ValidFrom.HasValue || !ValidTo.HasValue)
                {
                    switch (ValidPeriod)
                    {
                        case 365:
                        case 366:
                            return "1 rok";
                        case 730:
                        case 732:
                            return "2 lata";
                        case 1095:
                        case 1098:
                            return "3 lata";
                        default:
                            return ValidPeriod.ToString() + " dni";
                    }
                }
                else
                {
                    var validity = new StringBuilder();
                    // Both dates use the current culture's short date format.
                    validity.Append(ValidFrom.Value.ToShortDateString());
                    validity.Append(" - ");
                    validity.Append(ValidTo.Value.ToShortDateString());
                    return validity.ToString();
                }
            }
        }

        public string LicenseTimeZone { get; set; }
    }
}
