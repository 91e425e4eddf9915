using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Resources;
using System.Text.RegularExpressions;
using BridaZa.Authentication.Features.Teams.ViewModels;
using BridaZa.Database.Requests;
using Xunit;

namespace BridaZa.Tests.Authentication
{
    /// <summary>
    /// The team window's list query (ListForEmpoyeeTeam's union, wrapped as its PrepareSqlCommand wraps it) over the
    /// new-database script's tables in SQLite. The list itself runs on WPF types, so its union is run here; SQL Server's
    /// convert and nvarchar(max) are read as SQLite's text.
    /// </summary>
    public class TeamListQueryTests
    {
        [Fact]
        public void TheTeamListsOnlyItsOwnEmployeesAndAStatusChoiceFilters()
        {
            string script = new ResourceManager("BridaZa.Database.Properties.Resources", typeof(RequestQuery).Assembly).GetString("structure_full_v70");
            using var db = new SQLiteConnection("Data Source=:memory:");
            db.Open();
            foreach (var table in new[] { "uzytkownicy", "employee_team_to_employee", "pins", "document", "document_note", "document_to_employee_team" })
                new SQLiteCommand(Regex.Match(script, $@"create table {table} \(.*?\n    \);", RegexOptions.Singleline).Value.Replace("(MAX)", ""), db).ExecuteNonQuery();
            // Team 10: employee 1, removed employee 3 and note 5; employee 2 is team 20's.
            new SQLiteCommand("INSERT INTO uzytkownicy (Id, imie, nazwisko, hidden) VALUES (1, 'Ala', 'Nowak', 0), (2, 'Ewa', 'Lis', 0), (3, 'Jan', 'Kos', 1);"
                + "INSERT INTO employee_team_to_employee VALUES (10, 1), (20, 2), (10, 3);"
                + "INSERT INTO document (id, hidden, status, date_create) VALUES (5, 0, 1, '2024-01-01');"
                + "INSERT INTO document_note (id, ref_document, description) VALUES (1, 5, 'Notatka');"
                + "INSERT INTO document_to_employee_team (id, ref_document, ref_team, relation_type) VALUES (1, 5, 10, 3)", db).ExecuteNonQuery();
            string union = Regex.Replace(ListForEmpoyeeTeam.EmployeesAndNotes, @"convert\(nvarchar\(MAX\), (.*?), 104\)", "$1").Replace("nvarchar(max)", "text");

            List<long> List(bool showDeleted, string status)
            {
                var select = new SQLiteCommand($"SELECT id FROM ({union}) as test WHERE (1=1)" + (status == null ? "" : " AND (doc_status = @doc_status)") + " ORDER BY id", db);
                foreach (var (name, value) in new (string, object)[] { ("id_user", 1), ("idEmployeeTeam", 10), ("status", showDeleted), ("doc_status", status),
                    ("documentType", DBNull.Value), ("dateSchoolMin", DBNull.Value), ("dateSchoolMax", DBNull.Value) })
                    select.Parameters.AddWithValue(name, value);
                var ids = new List<long>();
                using (var reader = select.ExecuteReader())
                    while (reader.Read())
                        ids.Add(reader.GetInt64(0));
                return ids;
            }

            Assert.Equal(new long[] { 1, 5 }, List(false, null));
            Assert.Equal(new long[] { 1, 3, 5 }, List(true, null));
            // No employee or note has a study's status.
            Assert.Empty(List(false, "ZAT_ZAK"));
        }
    }
}
