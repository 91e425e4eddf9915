using System.Data.SQLite;
using System.Resources;
using System.Text.RegularExpressions;
using BridaZa.Authentication.Users;
using BridaZa.Database.Requests;
using Xunit;

namespace BridaZa.Tests.Database
{
    /// <summary>
    /// A user who never set the study list's dates: UserSetting falls back to the options of the new-database script
    /// (in SQLite here; UserSetting's own command needs SQL Server), and the list reads a negative value as no date.
    /// </summary>
    public class UnsetStudyDatesTests
    {
        [Fact]
        public void AnUnsetDateReadsAsNotSet()
        {
            string script = new ResourceManager("BridaZa.Database.Properties.Resources", typeof(RequestQuery).Assembly).GetString("structure_full_v70");
            using var db = new SQLiteConnection("Data Source=:memory:");
            db.Open();
            new SQLiteCommand(Regex.Match(script, @"create table options \(.*?\n    \);", RegexOptions.Singleline).Value.Replace("(MAX)", ""), db).ExecuteNonQuery();
            new SQLiteCommand(Regex.Match(script, @"insert into options [^;]*;").Value, db).ExecuteNonQuery();

            foreach (var key in new[] { "StudySearchDateFrom", "StudySearchDateTo" })
            {
                var option = new SQLiteCommand("SELECT value FROM options WHERE id = @key", db);
                option.Parameters.AddWithValue("@key", key);
                Assert.True(UserSetting.Convert<long>(option.ExecuteScalar() as string) < 0, key);
            }
        }
    }
}
