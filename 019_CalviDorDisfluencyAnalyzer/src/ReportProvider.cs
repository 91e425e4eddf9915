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

        public string GenerateTextReport()
        {
            var report = new StringBuilder();
            report.AppendLine("Licznik niepłynności - raport");
            report.AppendLine("Data urodzenia: " + _analyzer.DOB.ToShortDateString());
            report.AppendLine("Data badania: " + _analyzer.DOD.ToShortDateString());
            report.AppendLine("Wiek: " + _analyzer.Age);
            report.AppendLine();
            report.AppendLine("Wszystkich sylab: " + _analyzer.TotalSyllables);
            report.AppendLine("Poprawnych: " + _analyzer.TotalCorrectSyllables + " (" + _analyzer.CorrectSyllablesPercentage.ToString("P") + ")");
            report.AppendLine("Epizody jąkania: " + _analyzer.TotalDisfluences + " (" + _analyzer.DisfluencesPercentage.ToString("P") + ")");
            report.AppendLine("Blokady: " + _analyzer.TotalBlocks + " (" + _analyzer.BlocksPercentage.ToString("P") + ")");
            report.AppendLine("Prolongacje: " + _analyzer.TotalProlongations + " (" + _analyzer.ProlongationsPercentage.ToString("P") + ")");
            report.AppendLine("Powtórzenia: " + _analyzer.TotalRepetitions + " (" + _analyzer.RepetitionsPercentage.ToString("P") + ")");
            report.AppendLine();
            report.AppendLine("Powtórzeń w wyrazach wielosylabowych/fraz: " + _analyzer.TotalRepetitionsInMultiSyllable);
            report.AppendLine("Wypełniaczy: " + _analyzer.TotalEmbolofrazje);
            report.AppendLine("Poprawek: " + _analyzer.TotalCorrections);
            report.AppendLine();
            AppendTime(report, 1, _analyzer.DisfluencyTime1, _analyzer.DisfluencyTime1Text);
            AppendTime(report, 2, _analyzer.DisfluencyTime2, _analyzer.DisfluencyTime2Text);
            AppendTime(report, 3, _analyzer.DisfluencyTime3, _analyzer.DisfluencyTime3Text);
            report.AppendLine("Średni czas trwania trzech najdłuższych epizodów jąkania [s]: " + _analyzer.AvgDisfluencyDurationText);
            return report.ToString();
        }

        private void AppendTime(StringBuilder report, int number, TimeSpan time, string text)
        {
            report.AppendLine("Czas trwania epizodu jąkania" + number + " [s]: " + text + " " + _analyzer.GetThresholdForTime(time));
        }
    }
}
