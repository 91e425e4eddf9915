/*
 * Checks how KOSFPoziom places a score after UaktualnijWyniki. It gives a level and grade for the
 * child's metric age and, in the _Wyszukany pair, the age level and grade where the search finds
 * the score, low, average or high.
 */
using System;
using BridaZa.DataGov.KOSF;
using DalbeBex.Common;
using Xunit;

namespace BridaZa.Tests.StudyCards
{
    public class KosfResultTests
    {
        private static KOSFPoziom Result(int years, int points)
        {
            var study = new DateTime(2024, 6, 1);
            // The birth day lies the given years plus ten days before the study day, so the metric
            // age is just past that many whole years.
            var result = new KOSFPoziom(new WiekMetrykalny(study.AddYears(-years).AddDays(-10), study));
            result.UaktualnijWyniki(points);
            return result;
        }

        [Fact]
        public void LowScoreForAgeFindsTheYoungerLevelItIsAverageFor()
        {
            var r = Result(5, 8);
            // Eight points at five years is low for level 3, and the search finds level 1, where
            // eight is average.
            Assert.Equal(3, r.PoziomWieku_Metryk);
            Assert.Equal(KOSFPoziom.KOSF_PSF_NISKI, r.PoziomSluchuFonemowego_Metryk);
            Assert.Equal(1, r.PoziomWieku_Wyszukany);
            Assert.Equal(KOSFPoziom.KOSF_PSF_PRZECIETNY, r.PoziomSluchuFonemowego_Wyszukany);
            Assert.False(r.IsEmpty());
        }

        [Fact]
        public void ScoreAboveTheAgeRangeStaysAtTheAgeAsHigh()
        {
            var r = Result(4, 15);
            Assert.Equal(KOSFPoziom.KOSF_PSF_WYSOKI, r.PoziomSluchuFonemowego_Metryk);
            // Fifteen points is above the range for four years, so the search stays at that age's
            // level 2 and grades it high.
            Assert.Equal(2, r.PoziomWieku_Wyszukany);
            Assert.Equal(KOSFPoziom.KOSF_PSF_WYSOKI, r.PoziomSluchuFonemowego_Wyszukany);
        }

        [Fact]
        public void ScoreBelowEveryRangeIsTheYoungestLevelLow()
        {
            var r = Result(3, 3);
            // Three points at three years fits no range, so the search ends at level 1, graded
            // low.
            Assert.Equal(1, r.PoziomWieku_Wyszukany);
            Assert.Equal(KOSFPoziom.KOSF_PSF_NISKI, r.PoziomSluchuFonemowego_Wyszukany);
        }
    }
}
