/*
 * Checks several helpers. These are string compression, the typed slownik_korp_pt table of
 * bridazaDataSet with its key lookup and DBNull handling, and the timestamp conversion of
 * WebserviceDateTimeConverter. The last test checks that BridazaWebservice.SendJO throws before
 * anything reaches a local server.
 */
using System;
using System.Data;
using BridaZa;
using BridaZa.WebserviceManager.Additives;
using CSharpClasses.Common;
using BridaZa.WebserviceManager.Workers;
using DalbeBex.Diagnostic;
using LicenceServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BridaZa.Tests.ProgramHelpers
{
    public class ProgramHelpersTests
    {
        [Fact]
        public void CompressedTextComesBackWhole()
        {
            // Polish diacritics and a CRLF check that the encoding survives the round trip. The
            // 500 repeated characters make the text compress enough for the length check.
            string text = "Karta oceny rozwoju psychoruchowego – zażółć gęślą jaźń\r\n" + new string('a', 500);
            string packed = text.Compress();
            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, packed.Decompress());
        }

        [Fact]
        public void TherapyPlanDictionaryRowIsFoundBySphere()
        {
            var table = new bridazaDataSet.slownik_korp_ptDataTable();
            foreach (var sfera in new[] { "A", "B" })
            {
                var row = table.Newslownik_korp_ptRow();
                row.sfera = sfera;
                table.Addslownik_korp_ptRow(row);
            }
            // FindBysfera looks rows up by sfera, the table's key, and the string indexer reaches
            // a column by its name.
            table.FindBysfera("B").UST3_CelOgolny = "Cel ogólny B";
            table.FindBysfera("B")["MSC_1_2OdpPN1"] = "odpowiedź";

            var found = table.FindBysfera("B");
            Assert.Equal("Cel ogólny B", found.UST3_CelOgolny);
            Assert.Equal("odpowiedź", found["MSC_1_2OdpPN1"]);
            // An unset column holds DBNull. The Is…Null method reports it, and the typed getter
            // throws StrongTypingException rather than returning null.
            Assert.True(table.FindBysfera("A").IsUST3_CelOgolnyNull());
            Assert.Throws<StrongTypingException>(() => table.FindBysfera("A").UST6A_TekstPDPozytywny);
            // A key with no row gives null.
            Assert.Null(table.FindBysfera("G"));
        }

        [Fact]
        public void SphereStandsOnceInTheDictionary()
        {
            var table = new bridazaDataSet.slownik_korp_ptDataTable();
            table.Addslownik_korp_ptRow(FilledRow(table, "C"));
            // A second row with the same sfera breaks the key's uniqueness and is refused when it
            // is added.
            Assert.Throws<ConstraintException>(() => table.Addslownik_korp_ptRow(FilledRow(table, "C")));
        }

        private static bridazaDataSet.slownik_korp_ptRow FilledRow(bridazaDataSet.slownik_korp_ptDataTable table, string sfera)
        {
            var row = table.Newslownik_korp_ptRow();
            row.sfera = sfera;
            return row;
        }

        [Fact]
        public void ServerTimestampIsSecondsSinceEpoch()
        {
            var time = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
            long stamp = WebserviceDateTimeConverter.DateTimeToTimestamp(time);
            // The stamp is whole seconds since the Unix epoch, and the reverse conversion gives
            // back an equal UTC DateTime.
            Assert.Equal(1709294400, stamp);
            Assert.Equal(time, WebserviceDateTimeConverter.TimestampToDateTimeUTC(stamp));
        }

        [Fact]
        public void ProgramWithoutTheMakersCertificatesGetsNoLicence()
        {
            using var server = new LicenceServerStandIn();
            var ws = new BridazaWebservice(null, new LogFileObject(), null, false);

            // The call throws ArgumentException and the server has logged no path, so nothing was
            // sent.
            Assert.Throws<ArgumentException>(() => ws.SendJO(server.Address + "/wskk/lic/licord", new JObject { ["DBIdentifier"] = "db" }, false));
            Assert.Empty(server.Paths);
        }
    }
}
