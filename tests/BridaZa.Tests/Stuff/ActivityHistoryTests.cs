/*
 * Builds an ActivityHistory from an edited DataRow and checks what it records: the change type,
 * the row's id and one before/after register for the single column that changed.
 */
using System.Data;
using System.Linq;
using BridaZa.Stuff.Services.Activity;
using Xunit;

namespace BridaZa.Tests.Stuff
{
    public class ActivityHistoryTests
    {
        [Fact]
        public void AModifiedRowRegistersOnlyTheColumnsThatChanged()
        {
            var table = new DataTable("uzytkownicy");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("Nazwa");
            table.Columns.Add("Imie");
            var row = table.Rows.Add(7, "jan", "Jan");
            // AcceptChanges marks the row unchanged, so the later edit makes it Modified with
            // "jan" as its original value; without this call the row would still be Added.
            table.AcceptChanges();
            row["Nazwa"] = "jkowalski";

            var history = new ActivityHistory(row);

            Assert.Equal(ActivityHistoryTypes.Modified, history.Type);
            Assert.Equal(7, history.Id);
            var field = Assert.IsType<ActivityFieldRegisterBeforeAndAfter>(history.FieldRegisters.Single());
            Assert.Equal(("Nazwa", "jan", "jkowalski"), (field.ColumnName, field.ValueBefore, field.ValueAfter));
        }
    }
}
