/*
 * Checks which licences LicenseStatus reports as active. Loaded builds a status as if it had been
 * read from the database, setting the private _statusData contents and the _dataLoaded flag
 * through reflection, so renaming those fields breaks every test here. UpdateLicenseState with a
 * time runs before the lookups, and the fixed Now keeps each licence's window independent of the
 * real clock.
 */
using System;
using System.Reflection;
using BridaZa.ElementySystemu.License.Com;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.Stuff.General.Licenses;
using Xunit;

namespace BridaZa.Tests.Licenses
{
    public class LicenseStatusTests
    {
        private static readonly DateTime Now = new DateTime(2026, 6, 1, 12, 0, 0, DateTimeKind.Utc);

        // The status as LoadFromDatabase leaves it: loaded, with the given database identifier and licences.
        private static LicenseStatus Loaded(string dbIdentifier, params ModuleLicense[] licences)
        {
            var ls = new LicenseStatus(null);
            var data = typeof(LicenseStatus).GetField("_statusData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ls);
            ((StatusSecureDataJson)data).DBIdentifier = dbIdentifier;
            ((StatusSecureDataJson)data).ModulesLicenses.AddRange(licences);
            typeof(LicenseStatus).GetField("_dataLoaded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ls, true);
            return ls;
        }

        /// <summary>
        /// fromDays and toDays are offsets from Now, and the default DB1 matches the identifier the
        /// tests load.
        /// </summary>
        private static ModuleLicense Lic(int id, string module, int fromDays, int toDays, string db = "DB1", bool blocked = false) =>
            new ModuleLicense { ID = id, LicenseIdentifier = "L" + id, ModuleSymbol = module, ValidFrom = Now.AddDays(fromDays), ValidTo = Now.AddDays(toDays), DBIdentifier = db, Blocked = blocked };

        [Fact]
        public void FindActiveLicenseAnswersOnlyValidUnblockedLicencesOfThisDatabase()
        {
            // Trace: licence 1 is current, 2 ended yesterday, 3 is blocked, 4 belongs to DB2 and 5
            // starts tomorrow, so only 1 counts as active.
            var ls = Loaded("DB1", Lic(1, "KORP", -10, 10), Lic(2, "KOZE", -20, -1), Lic(3, "KOLD", -10, 10, blocked: true),
                Lic(4, "PAK1", -10, 10, db: "DB2"), Lic(5, "KOGS", 1, 30));
            ls.UpdateLicenseState(Now);

            Assert.Equal("L1", ((ModuleLicense)ls.FindActiveLicense(LicenseModuleCode.KORP)).LicenseIdentifier);
            Assert.Null(ls.FindActiveLicense(LicenseModuleCode.KOZE));
            Assert.Null(ls.FindActiveLicense(LicenseModuleCode.KOLD));
            Assert.Null(ls.FindActiveLicense(LicenseModuleCode.PAK1));
            Assert.Null(ls.FindActiveLicense(LicenseModuleCode.KOGS));
            // With one active licence, the any-licence query returns that same object.
            Assert.Same(ls.FindActiveLicense(LicenseModuleCode.KORP), ls.GetAnyActiveLicense());
        }

        [Fact]
        public void NothingIsActiveBeforeTheStatusIsLoadedOrWithoutLicences()
        {
            // A status that was never loaded and never updated answers null.
            Assert.Null(new LicenseStatus(null).FindActiveLicense(LicenseModuleCode.KORP));
            var empty = Loaded("DB1");
            empty.UpdateLicenseState(Now);
            Assert.Null(empty.GetAnyActiveLicense());
        }

        [Fact]
        public void TurningTheClockBackDoesNotBringAnExpiredLicenceBack()
        {
            var ls = Loaded("DB1", Lic(1, "KORP", -10, 1));
            // The licence is valid until day 1, so it lapses when the state is updated at day 2,
            // and moving the time back to Now leaves it lapsed.
            ls.UpdateLicenseState(Now.AddDays(2));
            ls.UpdateLicenseState(Now);
            Assert.Null(ls.FindActiveLicense(LicenseModuleCode.KORP));
        }

        [Fact]
        public void ServerLicencesForAnotherDatabaseAreRefusedAndKnownOnesAreTheSame()
        {
            var ls = Loaded("DB1", Lic(1, "KORP", -10, 10));
            var known = new LicComModuleLicense { id = 1, licenseIdentifier = "L1", moduleSymbol = "KORP", validFrom = Now.AddDays(-10), validTo = Now.AddDays(10), licenseType = "L", dbIdentifier = "DB1" };
            var preview = new PreviewLicensesData(ls);
            // A null message means the received list is accepted, and AllTheSame holds because the
            // list matches the stored licence L1.
            Assert.Null(preview.LoadFromJSON(new LicComLicensesDataJson { licenses = new[] { known } }, false));
            Assert.True(preview.AllTheSame);

            var foreign = new LicComModuleLicense { id = 2, licenseIdentifier = "L2", moduleSymbol = "KOZE", licenseType = "L", dbIdentifier = "DB2" };
            // A licence with dbIdentifier DB2 is refused, with a message containing "innej bazy".
            Assert.Contains("innej bazy", new PreviewLicensesData(ls).LoadFromJSON(new LicComLicensesDataJson { licenses = new[] { foreign } }, false));
        }
    }
}
