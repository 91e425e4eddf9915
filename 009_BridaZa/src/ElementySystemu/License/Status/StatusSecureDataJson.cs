/*
 * Holds licence status data that is stored as JSON: save time, sync flag, database identifier and
 * module licences, plus a forward-only clock. Web service time resets both clock fields and is
 * never earlier than a fixed floor date. Database times are first raised to the last web time,
 * then can only move LastForwardDateTimeUtc ahead.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BridaZa.ElementySystemu.License.Status
{
    class StatusSecureDataJson
    {
        /// <summary>
        /// The attribute lets Json.NET fill this private setter during deserialization.
        /// </summary>
        [JsonProperty]
        public DateTime LastSaveDateTimeUtc
        {
            get;private set;
        }
        public bool NeedServerSynch;
        public string DBIdentifier;
        [JsonIgnore]
        public bool NeedToBeSaved
        {
            get;private set;
        }

        public DateTime LastForwardDateTimeUtc;
        public DateTime? LastWebDateTimeUtc;
        public int SecVer = 1;
        public List<ModuleLicense> ModulesLicenses = new List<ModuleLicense>();

        /// <summary>
        /// Not serialized and not set by the constructor, so a deserialized instance has it null.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, ModuleLicense> ActiveModules;

        public StatusSecureDataJson()
        {
            // LastWebDateTimeUtc stays null until web time arrives.
            LastSaveDateTimeUtc = LastForwardDateTimeUtc = new DateTime(2017, 08, 08);
        }

        [Obsolete("Niepotrzebna")]
        internal void UpdateForwardWebDateTimeUtc(DateTime dt)
        {
            if (dt > new DateTime(2017, 08, 08))
            {
                if (LastWebDateTimeUtc == null || dt > LastWebDateTimeUtc)
                    LastWebDateTimeUtc = dt;
            }
        }
        internal void SetTimeFromWebservice(DateTime webserviceTime)
        {
            //nie dopuszczamy by webservice zwróciło datê wczeœniejsz¹ ni¿ start EFKap
            if (webserviceTime < new DateTime(2017, 08, 08))
                webserviceTime = new DateTime(2017, 08, 08);
            LastWebDateTimeUtc = LastForwardDateTimeUtc = webserviceTime;
        }
        internal DateTime UpdateLastForwardDateTime(DateTime dbDateTime)
        {
            // Example: web 10:00 and database 09:00 gives 10:00; a stored forward time of 11:00 is
            // kept and returned.
            if (LastWebDateTimeUtc != null && dbDateTime < LastWebDateTimeUtc)
                dbDateTime = LastWebDateTimeUtc.Value;
            if (LastForwardDateTimeUtc < dbDateTime)
                LastForwardDateTimeUtc = dbDateTime;
            return LastForwardDateTimeUtc;
        }
        internal void SetLastDateTime(DateTime value)
        {
            LastForwardDateTimeUtc = value;
        }
        internal void SetLastSaveDateTimeUtc(DateTime value)
        {
            LastSaveDateTimeUtc = value; 

        }
    }
}
