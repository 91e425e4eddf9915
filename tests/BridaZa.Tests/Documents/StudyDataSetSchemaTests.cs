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
            // The cards' adapters write every column of their table, so a column the script lacks fails the save.
            foreach (var name in new[] { "karta_main", "karta_koze_ow", "karta_koze_os", "karta_koze_p", "karta_korp_w", "karta_extension", "karta_dj_7", "karta_dj_8", "karta_kojd_afa_I", "karta_korp_p", "karta_korp_pd", "karta_korp_o", "karta_ac", "karta_korp_pre_a_g" })
                foreach (DataColumn column in Table(name).Columns)
                    Assert.Matches(@"\[?\b" + Regex.Escape(column.ColumnName.ToLower()) + @"\b\]? ", tables[name.ToLower()]);
        }

        // The card tables of the DJ and KOJD-AFA studies join the data set when their study first asks for them.
        private static DataTable Table(string name)
        {
            var dataSet = new badanieDataSet();
            _ = (dataSet.karta_dj_7, dataSet.karta_dj_8, dataSet.karta_kojd_afa_I);
            return dataSet.Tables[name];
        }
    }
}
