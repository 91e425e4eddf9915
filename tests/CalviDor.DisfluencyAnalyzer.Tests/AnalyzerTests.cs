/*
 * Drives an Analyzer through its syllable, disfluency and time counters and checks the totals, the
 * shares and the duration thresholds. It also checks the text report that ReportProvider writes
 * from them. Session builds one shared state for the share and report tests.
 */
using System;
using System.Globalization;
using Xunit;

namespace CalviDor.DisfluencyAnalyzer.Tests
{
    public class AnalyzerTests
    {
        public AnalyzerTests()
        {
            // xUnit creates a new instance for each test, so every test runs with the invariant
            // culture and values such as "4.000" or "20.00 %" print with a dot.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void OnlyStutteringTypesRaiseTheTotal()
        {
            var analyzer = new Analyzer();
            // Only repetition, block and prolongation count as stuttering, so these three raise
            // the total to 3 and the next four types leave it there, while each type's own count
            // becomes 1.
            analyzer.AddDisfluency(DisfluencyTypes.Repetition | DisfluencyTypes.Block | DisfluencyTypes.Prolongation);
            analyzer.AddDisfluency(DisfluencyTypes.RepetitionInMultiSyllable | DisfluencyTypes.Inclusion |
                                   DisfluencyTypes.Embolofrazja | DisfluencyTypes.Correction);

            Assert.Equal(3, analyzer.TotalDisfluences);
            Assert.Equal(new[] {1, 1, 1, 1, 1, 1, 1},
                new[] {analyzer.TotalBlocks, analyzer.TotalProlongations, analyzer.TotalRepetitions,
                    analyzer.TotalRepetitionsInMultiSyllable, analyzer.TotalInclusions,
                    analyzer.TotalEmbolofrazje, analyzer.TotalCorrections});
        }

        [Fact]
        public void SubtractingLowersOwnCountAndStopsAtZero()
        {
            var analyzer = new Analyzer();
            analyzer.AddDisfluency(DisfluencyTypes.Block | DisfluencyTypes.Correction);
            // Correction never counted toward the total, so removing it leaves the total at the
            // block's 1.
            analyzer.SubstractDisfluency(DisfluencyTypes.Correction);
            Assert.Equal(1, analyzer.TotalDisfluences);

            // Block drops to 0, repetition is already 0 and stays there, and the bare disfluency
            // and syllable subtractions also stop at 0.
            analyzer.SubstractDisfluency(DisfluencyTypes.Block | DisfluencyTypes.Repetition);
            analyzer.SubstractDisfluency();
            analyzer.SubstractSyllable();

            Assert.Equal(0, analyzer.TotalBlocks);
            Assert.Equal(0, analyzer.TotalRepetitions);
            Assert.Equal(0, analyzer.TotalDisfluences);
            Assert.Equal(0, analyzer.TotalSyllables);
        }

        [Fact]
        public void KeepsTheThreeLongestTimes()
        {
            var analyzer = new Analyzer();
            // The three longest times are 4, 3 and 2 seconds, and their mean of 3.000 is the
            // average shown; all five times would average 2.
            foreach (var seconds in new[] {1, 4, 2, 3, 0})
                analyzer.AddDisfluencyTime(TimeSpan.FromSeconds(seconds));

            Assert.Equal(new[] {"4.000", "3.000", "2.000", "3.000"},
                new[] {analyzer.DisfluencyTime1Text, analyzer.DisfluencyTime2Text, analyzer.DisfluencyTime3Text,
                    analyzer.AvgDisfluencyDurationText});
        }

        [Fact]
        public void SharesDivideBySyllablesAndByTotal()
        {
            var analyzer = Session();

            // Two stuttering disfluencies in 10 syllables give 0.2 and leave 0.8 correct. One
            // block and one correction each make 0.5 of the two disfluencies, and an empty
            // analyzer gives a share of 0.
            Assert.Equal(0.8, analyzer.CorrectSyllablesPercentage, 9);
            Assert.Equal(0.2, analyzer.DisfluencesPercentage, 9);
            Assert.Equal(0.5, analyzer.BlocksPercentage, 9);
            Assert.Equal(0.5, analyzer.CorrectionsPercentage, 9);
            Assert.Equal(0, new Analyzer().BlocksPercentage);
        }

        [Theory]
        [InlineData(0.3, "<0-0.5> sekund")]
        [InlineData(3, "<3-5> sekund")]
        [InlineData(60, "60s+")]
        public void TimeFallsInItsThreshold(double seconds, string expected)
        {
            // The lower bound belongs to its range, so 3 seconds falls in <3-5>, and 60 seconds
            // reads 60s+.
            Assert.Equal(expected, new Analyzer().GetThresholdForTime(TimeSpan.FromSeconds(seconds)));
        }

        [Fact]
        public void ReportCarriesTheCounts()
        {
            // The lines as BridaZa's DJ-7 import reads them: 18 with the last empty, tab-separated values.
            var lines = new ReportProvider(Session()).GenerateTextReport().Replace("\r", "").Split('\n');

            Assert.Equal(18, lines.Length);
            Assert.EndsWith("\t10", lines[3]);
            // Two disfluencies are 20.00 % of the 10 syllables, and the next line's count of 1 at
            // 50.00 % is a share of those two.
            Assert.EndsWith("\t2\t20.00 %", lines[5]);
            Assert.EndsWith("\t1\t50.00 %", lines[6]);
            Assert.EndsWith("\t1", lines[12]);
            // The single 2.5-second time falls in the <2-3> range.
            Assert.EndsWith("\t<2-3> sekund", lines[13]);
            Assert.Equal("", lines[17]);
        }

        /// <summary>
        /// Ten syllables, two stuttering disfluencies (a block, and a repetition logged with a
        /// correction) and one 2.5-second time: the numbers that the share and report tests trace.
        /// </summary>
        private static Analyzer Session()
        {
            var analyzer = new Analyzer();
            for (var i = 0; i < 10; i++) analyzer.AddSyllable();
            analyzer.AddDisfluency(DisfluencyTypes.Block);
            analyzer.AddDisfluency(DisfluencyTypes.Repetition | DisfluencyTypes.Correction);
            analyzer.AddDisfluencyTime(TimeSpan.FromSeconds(2.5));
            return analyzer;
        }
    }
}
