using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Stuff.General.Data
{
    /// <summary>
    /// School years a list can be filtered by. A school year is keyed by the year it starts in
    /// (2020 is 1 September 2020 to 31 August 2021); key 0 stands for any year.
    /// </summary>
    public static class YearSchool
    {
        /// <summary>
        /// "Any" and every school year from the one of the oldest study to the current one, the
        /// newest first.
        /// </summary>
        public static Dictionary<int, string> CreateWithAny(IDatabaseProvider databaseProvider)
        {
            var result = new Dictionary<int, string> { { 0, LanguageDict.GetText("txtAny", null) } };
            var now = GetSchoolYear(databaseProvider.GetUTCDateTime());
            var first = now;
            using (var use = databaseProvider.DatabaseUseFactory.Use())
            {
                var oldest = new SqlCommand("SELECT MIN(data_badania) FROM badania", use.Connection, use.Transaction).ExecuteScalar();
                if (oldest is DateTime date)
                    first = Math.Min(GetSchoolYear(date), now);
            }
            for (int year = now; year >= first; year--)
                result.Add(year, $"{year}/{year + 1}");
            return result;
        }

        private static int GetSchoolYear(DateTime date) => date.Month >= 9 ? date.Year : date.Year - 1;
    }
}
