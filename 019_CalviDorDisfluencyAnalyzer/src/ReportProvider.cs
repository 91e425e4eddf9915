#region

using System;
using System.Text;

#endregion

namespace CalviDor.DisfluencyAnalyzer
{
    /// <summary>
    /// Builds the text report, saved to a file or copied to the clipboard, from an Analyzer's values.
    /// </summary>
    public class ReportProvider
    {
        private readonly Analyzer _analyzer;

        public ReportProvider(Analyzer analyzer)
        {
            _analyzer = analyzer;
        }

        /// <summary>
        /// The report as BridaZa's DJ-7 card imports it: three heading lines, then one line per value with its label,
        /// the value and (for the counts with a share) the percentage, separated by tabs, in the card's order.
        /// </summary>
        public string GenerateTextReport()
        {
            var report = new StringBuilder();
            report.AppendLine("Licznik niepłynności - raport");
            report.AppendLine("Data urodzenia: " + _analyzer.DOB.ToShortDateString() + ", data badania: " + _analyzer.DOD.ToShortDateString());
            report.AppendLine("Wiek: " + _analyzer.Age);
            report.AppendLine("Wszystkich sylab\t" + _analyzer.TotalSyllables);
            report.AppendLine("Poprawnych\t" + _analyzer.TotalCorrectSyllables + "\t" + _analyzer.CorrectSyllablesPercentage.ToString("P"));
            report.AppendLine("Epizody jąkania\t" + _analyzer.TotalDisfluences + "\t" + _analyzer.DisfluencesPercentage.ToString("P"));
            report.AppendLine("Blokady\t" + _analyzer.TotalBlocks + "\t" + _analyzer.BlocksPercentage.ToString("P"));
            report.AppendLine("Prolongacje\t" + _analyzer.TotalProlongations + "\t" + _analyzer.ProlongationsPercentage.ToString("P"));
            report.AppendLine("Powtórzenia\t" + _analyzer.TotalRepetitions + "\t" + _analyzer.RepetitionsPercentage.ToString("P"));
            report.AppendLine();
            report.AppendLine("Powtórzeń w wyrazach wielosylabowych/fraz\t" + _analyzer.TotalRepetitionsInMultiSyllable);
            report.AppendLine("Wypełniaczy\t" + _analyzer.TotalEmbolofrazje);
            report.AppendLine("Poprawek\t" + _analyzer.TotalCorrections);
            AppendTime(report, 1, _analyzer.DisfluencyTime1, _analyzer.DisfluencyTime1Text);
            AppendTime(report, 2, _analyzer.DisfluencyTime2, _analyzer.DisfluencyTime2Text);
            AppendTime(report, 3, _analyzer.DisfluencyTime3, _analyzer.DisfluencyTime3Text);
            report.AppendLine("Średni czas trwania trzech najdłuższych epizodów jąkania [s]\t" + _analyzer.AvgDisfluencyDurationText);
            return report.ToString();
        }

        private void AppendTime(StringBuilder report, int number, TimeSpan time, string text)
        {
            report.AppendLine("Czas trwania epizodu jąkania" + number + " [s]: " + text + "\t" + _analyzer.GetThresholdForTime(time));
        }
    }
}
