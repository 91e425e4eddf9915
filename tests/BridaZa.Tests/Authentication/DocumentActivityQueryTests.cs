using System.Collections.Generic;
using System.Data.SQLite;
using System.Resources;
using System.Text.RegularExpressions;
using BridaZa.Authentication.Activities.Bookmarks;
using BridaZa.Database.Requests;
using BridaZa.Stuff.Services.Activity;
using Xunit;

namespace BridaZa.Tests.Authentication
{
    /// <summary>
    /// The activity list's Document view (a study's history from the list of documents) over the Activity table
    /// of the new-database script, in SQLite. The list itself runs on WPF types, so its condition is run here.
    /// </summary>
    public class DocumentActivityQueryTests
    {
        [Fact]
        public void OnlyTheStudysOwnEntriesAreListed()
        {
            string script = new ResourceManager("BridaZa.Database.Properties.Resources", typeof(RequestQuery).Assembly).GetString("structure_full_v70");
            using var db = new SQLiteConnection("Data Source=:memory:");
            db.Open();
            new SQLiteCommand(Regex.Match(script, @"create table Activity \(.*?\n    \);", RegexOptions.Singleline).Value.Replace("(MAX)", ""), db).ExecuteNonQuery();
            // Study 5's creation and save, study 6's save, and user 5's and note 5's entries.
            var entries = new[] { (5, EnumActivity.StudyCreated), (5, EnumActivity.StudySave), (6, EnumActivity.StudySave), (5, EnumActivity.UserOpenInEditMode), (5, EnumActivity.DocumentSave) };
            for (int i = 0; i < entries.Length; i++)
                new SQLiteCommand($"INSERT INTO Activity (Id, IdDocument, ActivityType, Date) VALUES ({i + 1}, {entries[i].Item1}, {(int)entries[i].Item2}, '2024-01-01')", db).ExecuteNonQuery();

            var select = new SQLiteCommand("SELECT akt.Id FROM Activity akt WHERE " + ActivityListViewModel.DocumentCondition + " ORDER BY akt.Id", db);
            select.Parameters.AddWithValue("@idDocument", 5L);
            var ids = new List<long>();
            using (var reader = select.ExecuteReader())
                while (reader.Read())
                    ids.Add(reader.GetInt64(0));
            Assert.Equal(new long[] { 1, 2 }, ids);
        }
    }
}
