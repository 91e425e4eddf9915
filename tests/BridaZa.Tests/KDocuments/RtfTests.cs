/*
 * Checks RtfExtendedMethod.CorrectingRTF, which rewrites RTF to a single Arial font f0 at size
 * fs14. It also checks that a call that throws leaves nothing behind to spoil the next call.
 */
using KDocuments.BridaZa.Functions;
using Xunit;

namespace BridaZa.Tests.KDocuments
{
    public class RtfTests
    {
        [Fact]
        public void CorrectingRtfLeavesOneArialFontAndSmallText()
        {
            var rtf = @"{\rtf1\ansi{\fonttbl{\f0\fswiss Calibri;}{\f1\froman Times;}}\f1\fs24 Ala {\b ma} kota\par}";
            Assert.Equal(@"{\rtf1\ansi{\fonttbl{\f0\fswiss Arial}}\f0\fs14 Ala {\b ma} kota\par}",
                RtfExtendedMethod.CorrectingRTF(rtf));
        }

        [Fact]
        public void CorrectingRtfStillCorrectsAfterACallThatThrew()
        {
            // An empty font table makes this call throw.
            Assert.ThrowsAny<System.Exception>(() => RtfExtendedMethod.CorrectingRTF(@"{\rtf1{\fonttbl}\fs24 Ala}"));
            Assert.Equal(@"{\rtf1\fs14 Ala}", RtfExtendedMethod.CorrectingRTF(@"{\rtf1\fs24 Ala}"));
        }
    }
}
