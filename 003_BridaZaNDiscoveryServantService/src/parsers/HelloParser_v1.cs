/*
 * Builds and reads the data field of version-1 hello frames: name, codename and servant port
 * joined by ':'. Unpack reads back what Pack writes.
 */
using System;

namespace BridaZa.NDiscoveryServantService.parsers
{
    public static class HelloParser_v1
    {
        private static class DataFields
        {
            public const int FIELDS_COUNT = 3;

            public const int NAME = 0;
            public const int CODENAME = 1;
            public const int SSPORT = 2;
        }

        /// <summary>
        /// A null name or codename becomes an empty string, and an out-of-range port throws.
        /// Pack("Alpha", "a1", 5000) gives "Alpha:a1:5000".
        /// </summary>
        public static string Pack(string name, string codename, int ssport)
        {
            DiscoveryServantService.CheckPort(ssport);

            return String.Join(":", new string[DataFields.FIELDS_COUNT] {
                name == null ? "" : name,
                codename == null ? "" : codename,
                ssport.ToString()
                });
        }

        public static (string, string, int) Unpack(string data)
        {
            if (string.IsNullOrWhiteSpace(data) == true)
            {
                throw new Exception("Unpack failed");
            }

            // A name that contains ':' gives more than three fields, so Unpack throws.
            string[] dataFields = data.Split(":");

            if (dataFields.Length != DataFields.FIELDS_COUNT)
            {
                throw new Exception("Unpack failed");
            }

            // int.Parse throws on a port that is not numeric.
            return (dataFields[DataFields.NAME], dataFields[DataFields.CODENAME], int.Parse(dataFields[DataFields.SSPORT]));
        }
    }
}
