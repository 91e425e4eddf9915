/*
 * Holds the module symbol constants and a license status record; the record's Old methods turn
 * four of its fields into a string dictionary and back, with the date stored as ticks.
 */
using System;
using System.Collections.Generic;

namespace BridaZa.ElementySystemu.License.Status
{
    public static class ModuleSymbols
    {
        public static string KORP = "KORP";
        public static string KOZE = "KOZE";
        public static string KOSF = "KOSF";
        public static string DJ = "DJ";
    }

    class LicenseStatusData
    {
        public string secVer;

        public string DBIdentity;

        public DateTime LastDateTimeUtc;

        public string LicenseInstitution;

        public string LicensePrintedText;

        public License[] LicensesList;

        public class License
        {
            public string Module;
            public string ModuleCaption;
            public string ValidFrom;
            public string ValidTo;
            public string InstitutionName;
            public string DocSignature;
        }

        /// <summary>
        /// Every key must be present, or the dictionary indexer throws; the ticks become a DateTime
        /// of unspecified Kind, and secVer and LicensesList are left unchanged.
        /// </summary>
        public void OldLoad(Dictionary<string, string> dataDic)
        {
            DBIdentity = dataDic["ident"];
            LicenseInstitution = dataDic["licname"];
            LicensePrintedText = dataDic["lictxt"];
            LastDateTimeUtc = new DateTime(long.Parse(dataDic["lastdate"]));
        }

        /// <summary>
        /// Covers the same four fields as OldLoad; because ticks keep full precision, OldLoad
        /// restores the same date value.
        /// </summary>
        public Dictionary<string, string> OldCreateDictionary()
        {
            return new Dictionary<string, string>()
            {
                {"ident",    DBIdentity},
                {"lastdate", LastDateTimeUtc.Ticks.ToString()},
                {"licname",  LicenseInstitution},
                {"lictxt",  LicensePrintedText}
            };
        }
    }
}
