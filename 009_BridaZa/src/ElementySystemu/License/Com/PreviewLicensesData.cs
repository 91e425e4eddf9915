/*
 * Compares an incoming licence set, from the server or a file, with the licences the status
 * already holds. LoadFromJSON fills Licenses with each incoming licence paired to the held licence
 * of the same id, or null. It fills BlockedLicenses with held licences the data blocks that aren't
 * blocked yet. AllTheSame then tells whether taking the data in would change nothing. The status
 * must be loaded first, and each successful start of a load replaces the earlier lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaZa.ElementySystemu.License.Status;

namespace BridaZa.ElementySystemu.License.Com
{
    /// <summary>
    /// Compares the licences the server (or a licence file) sends with those the status holds.
    /// </summary>
    internal class PreviewLicensesData
    {
        internal class Item
        {
            public ModuleLicense ModuleLicense;
            public ModuleLicense? ExistingModuleLicenseRef;
            public bool NotExists => ExistingModuleLicenseRef == null;
            /// <summary>
            /// The held licence differs by SameAs; a licence missing from the status counts as
            /// NotExists instead.
            /// </summary>
            public bool ExistsButNotSame => ExistingModuleLicenseRef != null && !ExistingModuleLicenseRef.SameAs(ModuleLicense);
        }

        private readonly ILicenseStatusInternal _status;

        public List<Item> Licenses = new List<Item>();
        public List<Item> BlockedLicenses = new List<Item>();
        /// <summary>
        /// It is set before the lists are filled, so it stays set even when the load then returns
        /// an error.
        /// </summary>
        public LicComLicensesDataJson? LicensesDataJson;

        /// <summary>
        /// With no incoming and no blocked licences, All over the empty list is true, so the result
        /// is true.
        /// </summary>
        public bool AllTheSame => Licenses.All(i => !i.NotExists && !i.ExistsButNotSame) && BlockedLicenses.Count == 0;

        public PreviewLicensesData(ILicenseStatusInternal status)
        {
            _status = status;
        }

        /// <summary>
        /// Returns null when loaded, otherwise the reason. Licences granted for another database are refused.
        /// </summary>
        public string? LoadFromJSON(LicComLicensesDataJson licDataJson, bool fromFile)
        {
            // Returning here leaves the previous lists and data untouched.
            if (!_status.DataLoaded)
                return "Stan licencji nie został wczytany.";
            LicensesDataJson = licDataJson;
            Licenses.Clear();
            BlockedLicenses.Clear();
            try
            {
                foreach (var l in licDataJson.licenses ?? new LicComModuleLicense[0])
                {
                    // A licence with no dbIdentifier is accepted for any database; stopping here
                    // leaves the items already added in Licenses.
                    if (l.dbIdentifier != null && l.dbIdentifier != _status.DBIdentifier)
                        return "Licencja " + l.licenseIdentifier + " dotyczy innej bazy danych.";
                    Licenses.Add(new Item { ModuleLicense = ModuleLicense.FromJson(l), ExistingModuleLicenseRef = _status.FindLicense(l.id) });
                }
                foreach (var l in licDataJson.blockedLicenses ?? new LicComModuleLicense[0])
                {
                    // Blocked ids the status doesn't hold, or already holds as blocked, are
                    // skipped. An added item points at the held licence on both sides, so it never
                    // counts as ExistsButNotSame.
                    var existing = _status.FindLicense(l.id);
                    if (existing != null && !existing.Blocked)
                        BlockedLicenses.Add(new Item { ModuleLicense = existing, ExistingModuleLicenseRef = existing });
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as one inside ModuleLicense.FromJson, becomes the returned
                // reason, with the lists only partly filled.
                return ex.Message;
            }
            return null;
        }
    }
}
