/*
 * Feeds a tab-separated text report to DJ_import_structure. Analiza parses the report and
 * FillStudyRow writes its numbers into a new karta_dj_7 row, and a count without its percentage
 * fails the parse.
 */
using BridaZa.DataGov.DJ;
using BridaZa.Documents;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    public class DjImportTests
    {
        private static string Report(string episodes) => string.Join("\n",
            "Licznik niepłynności", "", "Wyniki", "Sylaby\t200", "Poprawne\t180\t90%", "Epizody\t" + episodes,
            "Blokady\t8\t4%", "Prolongacje\t6\t3%", "Powtórzenia\t6\t3%", "", "Powtórzenia wyrazów\t3", "Wypełniacze\t2",
            "Poprawki\t1", "Czas 1\t<0-1> sekund", "Czas 2\t<1-2> sekund", "Czas 3\t<2-3> sekund", "Średni czas\t2", "");

        [Fact]
        public void CounterReportFillsTheDj7Row()
        {
            var row = new badanieDataSet().karta_dj_7.DefaultView.AddNew();
            var import = new DJ_import_structure();

            // Because of the short-circuit, FillStudyRow runs only if Analiza succeeded.
            Assert.True(import.Analiza(Report("20\t10%")) && import.FillStudyRow(row));
            // Boxed values are compared together with their type, so these two columns must hold
            // ints and the later ones doubles.
            Assert.Equal(200, row["c_2_1_1_wrt"]);
            Assert.Equal(20, row["c_2_1_3_wrt"]);
            Assert.Equal(10.0, row["c_2_1_3_per"]);
            Assert.Equal(1.0, row["c_2_1_5_2_wrt"]);
            Assert.Equal(2.0, row["c_2_1_5_2_per"]);
        }

        [Fact]
        public void CountWithoutPercentIsNoReport()
        {
            Assert.False(new DJ_import_structure().Analiza(Report("20\t10")));
        }
    }
}
