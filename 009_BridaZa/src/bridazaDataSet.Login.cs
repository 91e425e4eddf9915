/*
 * Adds two data tables to the partial dataset. Each is built by handing TypedTable a table name
 * and a list of (column name, type, flag) tuples, with only the first column of each flagged true.
 * Each table overrides NewRowFromBuilder so that rows the DataTable creates are of its typed row
 * class. Those row properties read through Get<T> and write through the indexer by column name.
 * The typed properties cover only part of the columns; the rest, such as Id or Role, are reached
 * by name on the row.
 */
using System;
using System.Data;
using static BridaZa.Authentication.DataSets;

namespace BridaZa
{
    /// <summary>
    /// The tables of the login that the typed dataset's Designer halves do not hold: the minimum data of a
    /// user (the login for a database update and the remembered user) and the users remembered on a
    /// computer's Windows account (UserAutoLogin).
    /// </summary>
    public partial class bridazaDataSet
    {
        public class uzytkownicy_minimumDataTable : TypedTable<uzytkownicy_minimumRow>
        {
            public uzytkownicy_minimumDataTable() : base("uzytkownicy_minimum",
                ("id", typeof(int), true), ("Nazwa", typeof(string), false), ("Imie", typeof(string), false),
                ("Nazwisko", typeof(string), false), ("Role", typeof(string), false), ("hidden", typeof(bool), false),
                ("DatePwdChange", typeof(DateTime), false))
            {
            }

            /// <summary>
            /// DataTable calls this from NewRow, so returning the typed row here is what makes rows
            /// of this table castable to uzytkownicy_minimumRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new uzytkownicy_minimumRow(builder);
        }

        public class uzytkownicy_minimumRow : TypedRow
        {
            internal uzytkownicy_minimumRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// nameof ties each property to the column of the same name, including case ("id" here,
            /// "Id" in UserAutoLogin). Renaming a property therefore changes the column it reads.
            /// </summary>
            public int id { get => Get<int>(nameof(id)); set => this[nameof(id)] = value; }
            public string Nazwa { get => Get<string>(nameof(Nazwa)); set => this[nameof(Nazwa)] = value; }
        }

        public class UserAutoLoginDataTable : TypedTable<UserAutoLoginRow>
        {
            public UserAutoLoginDataTable() : base("UserAutoLogin",
                ("Id", typeof(int), true), ("UserId", typeof(int), false), ("Key", typeof(string), false),
                ("SystemId", typeof(string), false), ("SystemUserId", typeof(string), false), ("PcName", typeof(string), false),
                ("PcUserName", typeof(string), false), ("DateSave", typeof(DateTime), false), ("DateLastLogged", typeof(DateTime), false))
            {
            }

            /// <summary>
            /// The cast holds only because NewRowFromBuilder below builds UserAutoLoginRow.
            /// Changing one of them without the other breaks this method.
            /// </summary>
            public UserAutoLoginRow NewUserAutoLoginRow() => (UserAutoLoginRow)NewRow();
            /// <summary>
            /// DataRowCollection.Add rejects a row that belongs to another table. The row should
            /// come from this table's NewUserAutoLoginRow.
            /// </summary>
            public void AddUserAutoLoginRow(UserAutoLoginRow row) => Rows.Add(row);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UserAutoLoginRow(builder);
        }

        public class UserAutoLoginRow : TypedRow
        {
            internal UserAutoLoginRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// No property exists for the Id column, so that value is read as row["Id"].
            /// </summary>
            public int UserId { get => Get<int>(nameof(UserId)); set => this[nameof(UserId)] = value; }
            public string Key { get => Get<string>(nameof(Key)); set => this[nameof(Key)] = value; }
            public string SystemId { get => Get<string>(nameof(SystemId)); set => this[nameof(SystemId)] = value; }
            public string SystemUserId { get => Get<string>(nameof(SystemUserId)); set => this[nameof(SystemUserId)] = value; }
            public string PcName { get => Get<string>(nameof(PcName)); set => this[nameof(PcName)] = value; }
            public string PcUserName { get => Get<string>(nameof(PcUserName)); set => this[nameof(PcUserName)] = value; }
            /// <summary>
            /// Both date properties read through Get&lt;DateTime&gt;, so they depend on that helper
            /// for a row whose date column holds no value.
            /// </summary>
            public DateTime DateSave { get => Get<DateTime>(nameof(DateSave)); set => this[nameof(DateSave)] = value; }
            public DateTime DateLastLogged { get => Get<DateTime>(nameof(DateLastLogged)); set => this[nameof(DateLastLogged)] = value; }
        }
    }
}
