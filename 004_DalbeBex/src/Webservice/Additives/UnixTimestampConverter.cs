/*
 * Converts between DateTime values and Unix timestamps in whole seconds, and plugs this into
 * Newtonsoft.Json so that DateTime and DateTime? properties are read and written as numbers. The
 * static helpers do the arithmetic against a fixed UTC epoch, and ReadJson and WriteJson call
 * them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalbeBex.Webservice.Additives
{
    public class UnixTimestampConverter : JsonConverter
    {
        private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long DateTimeToTimestamp(DateTime dt)
        {
            // A Local or Unspecified Kind is shifted to UTC first. The cast drops fractional
            // seconds, so 00:00:01.9 UTC on the epoch day gives 1.
            return (long)(dt.ToUniversalTime() - _unixEpoch).TotalSeconds;
        }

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

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType != typeof(DateTime) && objectType != typeof(DateTime?))
            {
                throw new JsonSerializationException($"Property {reader.Path} is of type {objectType} but converter is only for DateTime and DateTime? type!");
            }
            var jsonValue = JToken.Load(reader);
            if (jsonValue.Type == JTokenType.Null)
            {
                // JSON null keeps the value the serializer passed in instead of producing a
                // default date.
                return existingValue;
            }
            if (jsonValue.Type == JTokenType.Integer || jsonValue.Type == JTokenType.String)
            {
                // A numeric string also goes through ToObject<long>. For example, 86400 yields
                // 1970-01-02 00:00 with Kind Utc.
                return TimestampToDateTimeUTC(jsonValue.ToObject<long>());
            }
            else
            {
                // Any other token type, such as a Date or Float token, goes through the ordinary
                // DateTime conversion of ToObject.
                return jsonValue.ToObject<DateTime>();
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value != null && value.GetType() != typeof(DateTime))
            {
                throw new JsonSerializationException($"Property {writer.Path} is of type {value.GetType()} but converter is only for DateTime and DateTime? type!");
            }
            JToken.FromObject(DateTimeToTimestamp((DateTime)value)).WriteTo(writer);
        }
    }
}
