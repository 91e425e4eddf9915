using System;
using System.Globalization;

namespace BridaZa.Database.Common
{
    /// <summary>
    /// Helpers for values read from the database.
    /// </summary>
    public static class DatabaseUtils
    {
        /// <summary>
        /// Turns a scalar result into an int: numbers are converted, text is parsed; null, DBNull
        /// and text that is no number give null.
        /// </summary>
        public static int? ScalarToInt(object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    return null;
                case string s:
                    return int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : null;
                default:
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
