/*
 * Wraps one ModuleLicense for the licences list, passing its fields through for display, turning
 * its validity dates into local time, and carrying an activity flag that is given from outside.
 */
using System;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// One licence as the licences screen lists it.
    /// </summary>
    public class LicenseVMItem
    {
        public ModuleLicense License { get; }
        /// <summary>
        /// Fixed when the item is built; the item does not follow later changes to the licence or
        /// the time.
        /// </summary>
        public bool Active { get; }

        public LicenseVMItem(ModuleLicense license, bool active)
        {
            License = license;
            Active = active;
        }

        public string Identifier => License.LicenseIdentifier;
        public string ModuleSymbol => License.ModuleSymbol;
        public string DisplayName => License.DisplayName;
        /// <summary>
        /// Converted on every read; ToLocalTime treats a date of Unspecified kind as UTC.
        /// </summary>
        public DateTime ValidFrom => License.ValidFrom.ToLocalTime();
        public DateTime ValidTo => License.ValidTo.ToLocalTime();
        public bool Blocked => License.Blocked;
        public string InstitutionName => License.InstitutionName;
    }
}
