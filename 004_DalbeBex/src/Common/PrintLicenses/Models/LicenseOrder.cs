/*
 * Holds one license order for printing: client details as multi-line text, an order date, a time
 * zone label and the licenses belonging to the order. An order is filled either from a dynamic
 * object or from a JSON token, and licenses are appended afterwards through the AddLicense
 * overloads. DbIdentifier and GetAllIdentifiers then derive their text from the collected
 * licenses, so they reflect whatever has been added so far.
 */
using DalbeBex.Common.Xml;
using DalbeBex.Webservice;
using DalbeBex.Webservice.Additives;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DalbeBex.Common.PrintLicenses.Models
{
    public class LicenseOrder
    {
        public string DaneKlienta { get; set; }

        public string LicenseOrderTimeZone { get; set; }

        public DateTime Date { get; set; }

        public string NumerPelnyDokumentu { get; set; }

        private string dbIdentifier { get; set; }

        /// <summary>
        /// The getter builds its value from Licenses. With no licenses it returns a fixed message.
        /// If any license's DbIdentifier differs from the first, it returns a mismatch message;
        /// otherwise it returns the shared identifier. For example, identifiers A, A, B give the
        /// mismatch text, and A, A give A.
        /// </summary>
        public string DbIdentifier
        {
            get
            {
                if (Licenses.Count() == 0)
                {
                    return "Brak licencji";
                }

                // This local shadows the private dbIdentifier property inside the getter.
                var dbIdentifier = Licenses[0].DbIdentifier;

                for (int i = 1; i < Licenses.Count(); i++)
                {
                    if (dbIdentifier != Licenses[i].DbIdentifier)
                    {
                        return "Identyfikator bazy danych nie jest identyczny w każdej licencji";
                    }
                }

                return dbIdentifier;
            }
            set => dbIdentifier = value;
        }

        public string Comment { get; set; }

        /// <summary>
        /// This public list is filled by the AddLicense overloads in call order; index 0 is the
        /// reference value for the DbIdentifier comparison.
        /// </summary>
        public List<License> Licenses = new List<License>();

        public LicenseOrder() { }

        public LicenseOrder(dynamic licenseOrderData)
        {
            LoadFromLicenseOrderData(licenseOrderData);
        }

        public LicenseOrder(JToken order)
        {
            LoadFromJson(order);
        }

        /// <summary>
        /// Sets only DaneKlienta, leaving the date, time zone and licenses at their defaults.
        /// </summary>
        public LicenseOrder(string test)
        {
            DaneKlienta = test;
        }

        public void LoadFromLicenseOrderData(dynamic licenseOrderData)
        {
            // The label comes from the machine's local time zone display name, element 1 of the
            // split, not from the order data.
            LicenseOrderTimeZone = WPFCommonFunctions.splitTimeZoneName(TimeZoneInfo.Local.DisplayName)[1];

            // Client data becomes five lines (name, address, postal code, city, country) joined by
            // \n, with no trailing newline.
            var institution = new StringBuilder();
            institution.Append((string)licenseOrderData.institutionName);
            institution.Append("\n");
            institution.Append((string)licenseOrderData.institutionAddress);
            institution.Append("\n");
            institution.Append((string)licenseOrderData.institutionPostalCode);
            institution.Append("\n");
            institution.Append((string)licenseOrderData.institutionCity);
            institution.Append("\n");
            institution.Append((string)licenseOrderData.institutionCountry);

            DaneKlienta = institution.ToString();

            // A dynamic assignment, so the date member must be convertible to DateTime at run time
            // or the binder throws.
            Date = licenseOrderData.date;
        }

        public void LoadFromJson(JToken order)
        {
            LicenseOrderTimeZone = WPFCommonFunctions.splitTimeZoneName(TimeZoneInfo.Local.DisplayName)[1];

            var institution = new StringBuilder();
            // Each token is appended through its string form; a missing key returns null, which
            // Append adds as nothing, leaving that line empty.
            institution.Append(order["institutionName"]);
            institution.Append("\n");
            institution.Append(order["institutionAddress"]);
            institution.Append("\n");
            institution.Append(order["institutionPostalCode"]);
            institution.Append("\n");
            institution.Append(order["institutionCity"]);
            institution.Append("\n");
            institution.Append(order["institutionCountry"]);

            DaneKlienta = institution.ToString();

            // The date is read as a Unix timestamp (long) and turned into local time.
            Date = UnixTimestampConverter.TimestampToDateTimeLocal(order["date"].ToObject<long>());
        }

        public void AddLicense(JToken license, JToken module)
        {
            Licenses.Add(new License(license, module));
        }

        public void AddLicense(dynamic moduleLicense)
        {
            Licenses.Add(new License(moduleLicense));
        }

        public void AddLicense(JObject identifier)
        {
            Licenses.Add(new License(identifier));
        }

        /// <summary>
        /// Joins every license's Identifier with the separator, also replacing newlines inside an
        /// identifier with it. For example, identifiers "A\nB" and "C" with the default separator
        /// give "A B C".
        /// </summary>
        public string GetAllIdentifiers(string separator = " ")
        {
            var identifiers = new StringBuilder();

            foreach (var license in Licenses)
            {
                // The separator goes before every identifier except the first, so there is no
                // leading or trailing separator.
                if (identifiers.Length > 0)
                {
                    identifiers.Append(separator);
                }

                identifiers.Append(license.Identifier.Replace("\n", separator));
            }

            return identifiers.ToString();
        }
    }
}
