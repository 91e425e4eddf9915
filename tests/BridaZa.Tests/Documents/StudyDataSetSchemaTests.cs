using System.Data;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using BridaZa.Database.Requests;
using BridaZa.Documents;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class StudyDataSetSchemaTests
    {
        [Fact]
        public void EveryColumnTheStudyCardsWriteStandsInTheNewDatabaseScript()
        {
            string script = new ResourceManager("BridaZa.Database.Properties.Resources", typeof(RequestQuery).Assembly).GetString("structure_full_v70");
            var tables = Regex.Matches(script, @"create table (\w+) \((.*?)\n    \);", RegexOptions.Singleline)
                .ToDictionary(m => m.Groups[1].Value.ToLower(), m => m.Groups[2].Value.ToLower());
            // The cards' adapters write every column of their table, so a column the script lacks fails the save,
            // and a column the typed table lacks goes to the INSERT as no value, which fails it too.
            foreach (DataTable table in Tables())
            {
                Assert.True(tables.ContainsKey(table.TableName.ToLower()), table.TableName);
                string body = tables[table.TableName.ToLower()];
                foreach (DataColumn column in table.Columns)
                    Assert.Matches(@"\[?\b" + Regex.Escape(column.ColumnName.ToLower()) + @"\b\]? ", body);
                if (table.TableName != "pacjenci")
                    foreach (Match column in Regex.Matches(body, @"^    \[?(\w+)\]? (?!key)", RegexOptions.Multiline))
                        Assert.True(table.Columns.Contains(column.Groups[1].Value), table.TableName + "." + column.Groups[1].Value);
            }
            Assert.False((bool)new badanieDataSet().badania.NewRow()["hidden"]);
            Assert.Equal(0, new badanieDataSet().karta_koze_ow.NewRow()["age"]);
        }

        // A new card's rows start with the card's provisional id; its answers must follow the id the
        // database gives the card's karta_main row when it is saved (the adapter reads it back).
        [Fact]
        public void AnswersOfANewCardFollowTheIdTheDatabaseGivesTheCard()
        {
            var data = new badanieDataSet();
            var main = data.karta_main.NewTypedRow();
            main.typ_karty = "KZ-OW";
            data.karta_main.AddRow(main);
            var ow = data.karta_koze_ow.NewTypedRow();
            ow.id_kartyMain = main.id;
            ow["A"] = "+";
            data.karta_koze_ow.AddRow(ow);
            var os = data.karta_koze_os.NewTypedRow();
            os.id_kartyMain = main.id;
            data.karta_koze_os.AddRow(os);
            var summary = data.karta_korp_p.NewTypedRow();
            summary.id_karty = main.id;
            summary["wn1"] = "wnioski";
            data.karta_korp_p.AddRow(summary);
            var kozeP = data.karta_koze_p.NewTypedRow();
            kozeP.id_karty = main.id;
            data.karta_koze_p.AddRow(kozeP);

            main.id = 57;

            Assert.Equal(new[] { 57, 57, 57, 57 }, new[] { ow.id_kartyMain, os.id_kartyMain, summary.id_karty, kozeP.id_karty });
            Assert.Equal("+", ow["A"]);
        }

        // The card tables of the DJ, KOJD-AFA and KOLD studies join the data set when their study first asks for them.
        private static DataTableCollection Tables()
        {
            var dataSet = new badanieDataSet();
            foreach (var property in typeof(badanieDataSet).GetProperties().Where(p => typeof(DataTable).IsAssignableFrom(p.PropertyType)))
                property.GetValue(dataSet);
            return dataSet.Tables;
        }
    }
}
