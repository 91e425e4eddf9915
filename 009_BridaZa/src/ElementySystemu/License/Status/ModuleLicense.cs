/*
 * Holds one module licence read from the licence server's record, tells whether it is active at a
 * given time, formats its validity for display, and compares two licences field by field. FromJson
 * fills the object from the server record, and IsActive, GetValidFromToStr and SameAs then read
 * only the stored fields.
 */
using System;
using DalbeBex.Database;
using BridaZa.ElementySystemu.License.Com;
using BridaZa.Stuff.Services;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// One module licence as stored in the licence status.
    /// </summary>
    public class ModuleLicense : IModuleLicense
    {
        public int ID;
        public string LicenseIdentifier;
        public string DisplayName;
        public string ModuleSymbol;
        public DateTime ValidFrom;
        public DateTime ValidTo;
        public string AppVerMin;
        public string AppVerMax;
        public DatabaseLocation DatabaseLocation;
        public string InstitutionName { get; set; }
        public string DocSignature { get; set; }
        public string DBIdentifier;
        public bool Blocked;
        public BasicOrderData order;

        /// <summary>
        /// DatabaseLocation comes from the record's GetDatabaseLocation; the other fields set here
        /// are copied as they are.
        /// </summary>
        internal static ModuleLicense FromJson(LicComModuleLicense l)
        {
            return new ModuleLicense
            {
                ID = l.id,
                LicenseIdentifier = l.licenseIdentifier,
                DisplayName = l.displayName,
                ModuleSymbol = l.moduleSymbol,
                ValidFrom = l.validFrom,
                ValidTo = l.validTo,
                AppVerMin = l.appVerMin,
                AppVerMax = l.appVerMax,
                DatabaseLocation = l.GetDatabaseLocation(),
                InstitutionName = l.institutionName,
                DocSignature = l.docSignature,
                DBIdentifier = l.dbIdentifier,
                order = l.order
            };
        }

        /// <summary>
        /// Active when not blocked and the given time lies within the validity.
        /// </summary>
        public bool IsActive(DateTime utcNow)
        {
            // Validity is half-open: a licence valid from 1 January to 1 February is active at 1
            // January 00:00 but no longer at 1 February 00:00.
            return !Blocked && ValidFrom <= utcNow && utcNow < ValidTo;
        }

        public string GetValidFromToStr()
        {
            return ValidFrom.ToLocalTime().ToString("yyyy-MM-dd") + " - " + ValidTo.ToLocalTime().ToString("yyyy-MM-dd");
        }

        public bool SameAs(ModuleLicense other)
        {
            // Compares identity, validity, database location, institution, signature and database
            // identifier; DisplayName, the app versions, Blocked and order are left out, so two
            // licences that differ only in those count as the same.
            return other != null && ID == other.ID && LicenseIdentifier == other.LicenseIdentifier && ModuleSymbol == other.ModuleSymbol &&
                   ValidFrom == other.ValidFrom && ValidTo == other.ValidTo && DatabaseLocation == other.DatabaseLocation &&
                   InstitutionName == other.InstitutionName && DocSignature == other.DocSignature && DBIdentifier == other.DBIdentifier;
        }
    }
}
