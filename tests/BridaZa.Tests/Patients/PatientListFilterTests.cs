/*
 * Tests PatientListFilter over an in-memory IUserSetting, and the SQL condition
 * PatientsListViewModel adds to its patient query. The filter tests hand one Settings object to
 * one or two filters, so whatever the first filter writes is what the second reads back. The query
 * test runs the condition against a table in an in-memory SQLite database.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using BridaZa.Patients.Features.ListOfPatients.ViewModels;
using BridaZa.Patients.Features.Profiles.ViewModels;
using BridaZa.Stuff.Providers.Users;
using Xunit;

namespace BridaZa.Tests.Patients
{
    public class PatientListFilterTests
    {
        /// <summary>
        /// Keeps settings in a dictionary, and a missing key gives default(T). A stored value is
        /// cast back by unboxing, so it must be read as the exact type it was stored as: an int
        /// read as long throws InvalidCastException. The hidden flag is ignored, and GetValueRow
        /// always returns null.
        /// </summary>
        private class Settings : IUserSetting
        {
            public readonly Dictionary<string, object> Values = new();
            public T GetValue<T>(string key) => GetValueWithoutDefaults<T>(key);
            public T GetValueWithoutDefaults<T>(string key) => Values.TryGetValue(key, out var v) ? (T)v : default;
            public void SetValue(string key, object value, bool hidden = false) => Values[key] = value;
            public void SetValueWithoutDefaults<T>(string key, T value, bool hidden = false) => Values[key] = value;
            public IUserSettingData GetValueRow(string key) => null;
        }

        [Fact]
        public void NewFilterHasNoTextAnyDepartmentAndAnySchoolYear()
        {
            var filter = new PatientListFilter(new Settings());
            Assert.Equal(string.Empty, filter.TextFilter);
            Assert.Equal(-1, filter.Department);
            Assert.Equal(0, filter.YearSchool);
            Assert.False(filter.ShowDeleted);
        }

        [Fact]
        public void FilterIsKeptForTheUserAndEachChangeAsksTheListAgain()
        {
            var settings = new Settings();
            var filter = new PatientListFilter(settings);
            var changed = new List<string>();
            filter.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            filter.TextFilter = "Jan Kow";
            filter.UseLike = true;
            filter.ShowDeleted = true;
            filter.Department = 3;
            // Assigning the value the property already holds raises no second PropertyChanged,
            // which is why Department appears once in the expected list.
            filter.Department = 3;

            Assert.Equal(new[] { "TextFilter", "UseLike", "ShowDeleted", "Department" }, changed);
            // A new filter on the same Settings reads back every value, so each setter has written
            // through to the settings.
            var again = new PatientListFilter(settings);
            Assert.Equal("Jan Kow", again.TextFilter);
            Assert.True(again.UseLike);
            Assert.True(again.ShowDeleted);
            Assert.Equal(3, again.Department);
        }

        [Fact]
        public void SelectedRowKeepsTheListWithinTheUsersPatients()
        {
            using var db = new SQLiteConnection("Data Source=:memory:");
            db.Open();
            new SQLiteCommand("CREATE TABLE pacjenci (id INTEGER, hidden INTEGER, ref_employee INTEGER);"
                + "INSERT INTO pacjenci VALUES (1, 0, 7), (2, 0, 8), (3, 1, 7)", db).ExecuteNonQuery();
            // User 7's patients with the hidden patient 3 selected: patient 2 is another user's.
            var select = new SQLiteCommand("SELECT id FROM pacjenci WHERE (ref_employee = 7) AND "
                + PatientsListViewModel.VisibleOrSelectedCondition(true) + " ORDER BY id", db);
            // With @id set to 3 and @hidden false, patient 1 is returned as visible and the hidden
            // patient 3 only as the selected row. Patient 2 is dropped by the ref_employee clause,
            // which the condition is ANDed with.
            select.Parameters.AddWithValue("@id", 3);
            select.Parameters.AddWithValue("@hidden", false);
            var ids = new List<long>();
            using (var reader = select.ExecuteReader())
                while (reader.Read())
                    ids.Add(reader.GetInt64(0));
            Assert.Equal(new long[] { 1, 3 }, ids);
        }
    }
}
