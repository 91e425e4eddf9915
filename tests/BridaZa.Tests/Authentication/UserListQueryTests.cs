/*
 * Creates four tables from the embedded new-database script in an in-memory SQLite database and
 * fills them so that one of patient 7's three users holds only the granting role. It then runs the
 * adapter's condition with the document-edit functionality, once for patient 7 and once with no
 * patient, and checks which user ids come back.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Resources;
using System.Text.RegularExpressions;
using BridaZa.Authentication.DataSetsTableAdapters;
using BridaZa.Database.Requests;
using BridaZa.Stuff.Providers.Users;
using Xunit;

namespace BridaZa.Tests.Authentication
{
    /// <summary>
    /// The condition of the users offered to a patient's document (UsersListAccess through userNamesTableAdapter) over the
    /// new-database script's tables in SQLite, where SQL Server's string + is ||.
    /// </summary>
    public class UserListQueryTests
    {
        [Fact]
        public void OnlyThePatientsUsersWhoseRolesGrantTheFunctionalityAreOffered()
        {
            string script = new ResourceManager("BridaZa.Database.Properties.Resources", typeof(RequestQuery).Assembly).GetString("structure_full_v70");
            using var db = new SQLiteConnection("Data Source=:memory:");
            db.Open();
            // Each table's statement is cut from the script text. The lazy match, with Singleline,
            // runs from the table's create line to the first newline followed by four spaces and
            // ");".
            foreach (var table in new[] { "uzytkownicy", "patient_employee", "UserPrincipalRole", "UserPrincipalValue" })
                new SQLiteCommand(Regex.Match(script, $@"create table {table} \(.*?\n    \);", RegexOptions.Singleline).Value, db).ExecuteNonQuery();
            // Role User grants editing by default, Guest denies it. Patient 7 has users 1, 3 and 4; user 2 is not his.
            int edit = (int)Functionalities.DocumentEdit;
            new SQLiteCommand("INSERT INTO uzytkownicy (Id, hidden, Role) VALUES (1, 0, 'User'), (2, 0, 'User'), (3, 0, 'User, Guest'), (4, 0, 'Guest');"
                + "INSERT INTO patient_employee VALUES (7, 1), (7, 3), (7, 4);"
                + "INSERT INTO UserPrincipalRole (Id, Name) VALUES (1, 'User'), (2, 'Guest');"
                + $"INSERT INTO UserPrincipalValue VALUES (1, {edit}, NULL, 1), (2, {edit}, 0, 0)", db).ExecuteNonQuery();

            List<long> Users(int? patient)
            {
                var select = new SQLiteCommand("SELECT u.id FROM uzytkownicy u WHERE u.hidden = 0 AND "
                    + userNamesTableAdapter.ForPatientAndFunctionality.Replace(" + ", " || ") + " ORDER BY u.id", db);
                // A null patient is passed as DBNull.Value, so the condition gets SQL NULL for
                // @patient.
                select.Parameters.AddWithValue("@patient", (object)patient ?? DBNull.Value);
                select.Parameters.AddWithValue("@functionality", edit);
                var ids = new List<long>();
                using (var reader = select.ExecuteReader())
                    while (reader.Read())
                        ids.Add(reader.GetInt64(0));
                return ids;
            }

            // For patient 7 only user 1 is expected. User 2 is not the patient's, and users 3 and
            // 4 both carry Guest, which denies editing. This holds even for user 3, who also has
            // User.
            Assert.Equal(new long[] { 1 }, Users(7));
            // With no patient, user 2 is expected next to user 1, since nothing ties it to a
            // patient. Users 3 and 4 still stay out through Guest.
            Assert.Equal(new long[] { 1, 2 }, Users(null));
        }
    }
}
