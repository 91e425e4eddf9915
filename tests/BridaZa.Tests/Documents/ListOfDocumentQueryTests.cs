/*
 * Checks the WHERE text and parameters that ListOfDocumentQuery.Where builds for a patient's
 * document list and for a staff member's list. Each filter is given as a plain settable object,
 * and each owner window as a fixed id. The SqlCommand is never run, and only collects the
 * parameters.
 */
using System;
using System.Data.SqlClient;
using BridaZa.Documents.ViewModels.ListOfDocuments;
using BridaZa.Stuff.Features.Lists.Interfaces;
using Xunit;

namespace BridaZa.Tests.Documents
{
    public class ListOfDocumentQueryTests
    {
        /// <summary>
        /// Plain properties let each test set only the filters it needs.
        /// </summary>
        private class Filter : IListOfDocumentFilter
        {
            public int SchoolYear { get; set; }
            public int StudyListDateInterval { get; set; }
            public string TextFilter { get; set; }
            public bool StudySearchShowDeleted { get; set; }
            public string StudySearchDocumentStatus { get; set; }
            public string StudySearchDocumentType { get; set; }
            public DateTime? StudySearchDateFrom { get; set; }
            public DateTime? StudySearchDateTo { get; set; }
            public bool StudySearchUseLike { get; set; }
        }

        private class PatientWindow : IListDocumentPatientInfo { public int IdData => 42; }
        private class StaffWindow : IListDocumentStaffInfo { public int IdStaff => 7; }

        [Fact]
        public void PatientsFiltersBecomeConditionsWithParameters()
        {
            // With no connection, the command only gathers the parameters Where adds.
            using var cmd = new SqlCommand();
            var query = ListOfDocumentQuery.Where(cmd, new PatientWindow(), new Filter
            {
                StudyListDateInterval = 1, SchoolYear = 2020, StudySearchDocumentStatus = "ZAT_ZAK",
                StudySearchDocumentType = "KOJR", TextFilter = "Jan  123", StudySearchShowDeleted = true
            }, null);

            // The "#FROM#" placeholder must be replaced in the returned text.
            Assert.DoesNotContain("#FROM#", query);
            Assert.Contains("AND (pacjenci.id = @idPatient)", query);
            Assert.Equal(42, cmd.Parameters["idPatient"].Value);
            Assert.Equal(true, cmd.Parameters["hidden"].Value);
            Assert.Equal("ZAT_ZAK", cmd.Parameters["status"].Value);
            Assert.Equal("KOJR", cmd.Parameters["documentType"].Value);
            // School year 2020 with interval 1 runs from 1 September 2020 to 31 August 2021. The
            // dates are passed as strings.
            Assert.Equal("2020-09-01", cmd.Parameters["@dateSchoolMin"].Value);
            Assert.Equal("2021-08-31", cmd.Parameters["@dateSchoolMax"].Value);
            // One group per word; without "like" the words must match whole.
            Assert.Equal("Jan", cmd.Parameters["filter0"].Value);
            // The double space in "Jan  123" gives no empty word. "123" is the second word, so it
            // becomes filter1.
            Assert.Equal("123", cmd.Parameters["filter1"].Value);
            Assert.DoesNotContain("LIKE", query);
            // Here the second word is compared with the pesel column for equality.
            Assert.Contains("badania.pesel = @filter1", query);
        }

        [Fact]
        public void StaffListJoinsActivityAndInterviewTypeReadsCards()
        {
            using var cmd = new SqlCommand();
            var query = ListOfDocumentQuery.Where(cmd, new StaffWindow(), new Filter
            {
                StudyListDateInterval = 4, StudySearchDateTo = new DateTime(2024, 5, 6),
                StudySearchDocumentType = "KOKW", TextFilter = "Ala", StudySearchUseLike = true
            }, null);

            Assert.Contains("INNER JOIN Activity a ON a.idUser = @idUser", query);
            Assert.Equal(7, cmd.Parameters["idUser"].Value);
            // For KOKW the type filter becomes a subquery on karta_main for cards of type 'KP-W',
            // so no documentType parameter is added.
            Assert.Contains("SELECT id_Badania FROM karta_main WHERE typ_karty = 'KP-W'", query);
            Assert.False(cmd.Parameters.Contains("documentType"));
            Assert.False(cmd.Parameters.Contains("@dateBadMin"));
            Assert.Equal("2024-05-06", cmd.Parameters["@dateBadMax"].Value);
            // With "like" on, each word is wrapped in % and compared with LIKE.
            Assert.Equal("%Ala%", cmd.Parameters["filter0"].Value);
            Assert.Contains("badania.nazwisko LIKE @filter0", query);
        }
    }
}
