/*
 * Holds the same timestamp helpers as the JSON converter, with the same fixed UTC epoch and the
 * same arithmetic, for callers that need the conversions without serialization.
 */
using System;

namespace DalbeBex.Webservice.Additives
{
    public static class WebserviceDateTimeConverter
    {
        private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long DateTimeToTimestamp(DateTime dt)
        {
            return (long) (dt.ToUniversalTime() - _unixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Returns local time, so timestamp 0 gives the epoch moment expressed in the machine's
        /// time zone.
        /// </summary>
        public static DateTime TimestampToDateTimeLocal(long timestamp)
        {
            var dtDateTime = _unixEpoch;
            dtDateTime = dtDateTime.AddSeconds(timestamp);

            return dtDateTime.ToLocalTime();
        }

        public static DateTime TimestampToDateTimeUTC(long timestamp)
        {
            var dtDateTime = _unixEpoch;
            dtDateTime = dtDateTime.AddSeconds(timestamp);

            return dtDateTime.ToUniversalTime();
        }
    }
}
