/*
 * Records a change history for an edited user row and reads it back as the activity list does,
 * with the stored bytes holding deflate-compressed JSON.
 */
using System.Data;
using System.Linq;
using BridaZa.ElementySystemu.Database;
using BridaZa.Stuff.Services.Activity;
using DalbeBex.Common.Extensions;
using DalbeBex.Common.Xml;
using Xunit;

namespace BridaZa.Tests.MainWindow
{
    /// <summary>The activity log stores a change's history in the form the activity list reads back.</summary>
    public class ActivityLogTests
    {
        [Fact]
        public void HistoryOfAChangedUserIsReadBackWithItsChangedField()
        {
            var table = new DataTable("uzytkownicy");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("Nazwa", typeof(string));
            table.Rows.Add(1, "jan");
            // Accepting changes makes "jan" the original value, so the edit below counts as a
            // change.
            table.AcceptChanges();
            table.Rows[0]["Nazwa"] = "jan.kowalski";

            IActivityHistory history = new Activity(null).CreateHistory(table.Rows[0]);
            byte[] stored = Activity.SerializeHistory(history);

            var read = MultiDataContractSerializer.Deserialize<ActivityHistory>(stored.DecompressDeflate(), MultiDataContractSerializerType.Json);
            Assert.Contains(read.FieldRegisters, x => x.ColumnName == "Nazwa");
            // Only the changed column is registered, and the untouched id column is not.
            Assert.DoesNotContain(read.FieldRegisters, x => x.ColumnName == "id");
        }
    }
}
