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
            using (var use = databaseProvider.DatabaseUseFactory.Use())
                return CreateWithAny(databaseProvider.GetUTCDateTime(), new SqlCommand("SELECT MIN(data_badania) FROM badania", use.Connection, use.Transaction).ExecuteScalar());
        }

        /// <summary>
        /// The same over a connection provider (the lists of documents and patients hold one).
        /// </summary>
        public static Dictionary<int, string> CreateWithAny(IConnectionProvider connectionProvider)
        {
            return CreateWithAny(connectionProvider.GetUTCDateTime(), new SqlCommand("SELECT MIN(data_badania) FROM badania", connectionProvider.GetConnection()).ExecuteScalar());
        }

        private static Dictionary<int, string> CreateWithAny(DateTime utcNow, object oldest)
        {
            var result = new Dictionary<int, string> { { 0, LanguageDict.GetText("txtAny", null) } };
            var now = GetSchoolYear(utcNow);
            var first = now;
            if (oldest is DateTime date)
                first = Math.Min(GetSchoolYear(date), now);
            for (int year = now; year >= first; year--)
                result.Add(year, $"{year}/{year + 1}");
            return result;
        }

        private static int GetSchoolYear(DateTime date) => date.Month >= 9 ? date.Year : date.Year - 1;
    }
}
