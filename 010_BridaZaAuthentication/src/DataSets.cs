/*
 * Defines a DataSet that holds six typed tables: users, user names, permission roles with their
 * per-functionality values, employee certificates and activity. All of them are built on two
 * shared bases. TypedTable creates each table's columns from (name, type, key) triples and makes
 * key columns unique and auto-numbered downward from -1. TypedRow reads columns through Get, which
 * throws StrongTypingException on DBNull, so nullable columns are checked with their Is...Null
 * methods first. The constructor adds the tables and a constraint-free relation from role Id to
 * UserPrincipalValue.Ref_IdRole, which UserPrincipalRoleRow uses to reach a value row's role.
 */
using System;
using System.Data;

namespace BridaZa.Authentication
{
    /// <summary>
    /// Typed data set of the users and permission tables (uzytkownicy, userNames, UserPrincipalRole,
    /// UserPrincipalValue, EmployeeCertificates), filled by the adapters in DataSetsTableAdapters.
    /// </summary>
    public partial class DataSets : DataSet
    {
        /// <summary>
        /// Each DataSets instance creates its own six tables through these initializers, which run
        /// before the constructor body adds them to Tables.
        /// </summary>
        public uzytkownicyDataTable uzytkownicy { get; } = new uzytkownicyDataTable();
        public userNamesDataTable userNames { get; } = new userNamesDataTable();
        public UserPrincipalRoleDataTable UserPrincipalRole { get; } = new UserPrincipalRoleDataTable();
        public UserPrincipalValueDataTable UserPrincipalValue { get; } = new UserPrincipalValueDataTable();
        public EmployeeCertificatesDataTable EmployeeCertificates { get; } = new EmployeeCertificatesDataTable();
        public ActivityDataTable Activity { get; } = new ActivityDataTable();

        public DataSets()
        {
            DataSetName = nameof(DataSets);
            Tables.Add(uzytkownicy);
            Tables.Add(userNames);
            Tables.Add(UserPrincipalRole);
            Tables.Add(UserPrincipalValue);
            Tables.Add(EmployeeCertificates);
            Tables.Add(Activity);
            // The last argument, false, creates no constraints, so value rows may carry role ids
            // that have no UserPrincipalRole row, and removing a role changes no value rows.
            // UserPrincipalRoleRow looks this relation up by the same name string, so both places
            // must change together.
            Relations.Add(new DataRelation("FK_UserPrincipalValue_UserPrincipalRole", UserPrincipalRole.Columns["Id"], UserPrincipalValue.Columns["Ref_IdRole"], false));
        }

        /// <summary>Common part of the typed tables: typed index, count and row type.</summary>
        public abstract class TypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Columns are added in the order of the triples, so column positions follow the
            /// argument list. The key flag is only used to set up auto-numbering and uniqueness; it
            /// does not set PrimaryKey, so Rows.Find works only where a table sets PrimaryKey
            /// itself.
            /// </summary>
            protected TypedTable(string name, params (string Name, Type Type, bool Key)[] columns)
            {
                TableName = name;
                foreach (var (colName, type, key) in columns)
                {
                    var column = Columns.Add(colName, type);
                    if (key)
                    {
                        // New rows get negative ids until the database gives them theirs.
                        column.AutoIncrement = true;
                        // With seed -1 and step -1, the first new row gets -1 and the second gets
                        // -2.
                        column.AutoIncrementSeed = -1;
                        column.AutoIncrementStep = -1;
                        // Unique adds a UniqueConstraint, so adding or loading two rows with the
                        // same key value raises ConstraintException.
                        column.Unique = true;
                    }
                }
            }

            /// <summary>
            /// Rows.Count includes rows marked Deleted until changes are accepted, so this count
            /// can be higher than the number of live rows.
            /// </summary>
            public int Count => Rows.Count;
            /// <summary>
            /// The cast holds because each derived table's NewRowFromBuilder creates TRow rows.
            /// </summary>
            public TRow this[int index] => (TRow)Rows[index];
            /// <summary>
            /// DataTable uses this type when it builds arrays of its rows.
            /// </summary>
            protected override Type GetRowType() => typeof(TRow);
        }

        /// <summary>Common part of the typed rows: a DBNull column read throws as in a generated data set.</summary>
        public abstract class TypedRow : DataRow
        {
            protected TypedRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Unboxes the stored value to T. A DBNull value throws StrongTypingException naming
            /// the table and column instead of an invalid cast; for example, reading an int column
            /// holding DBNull reports that column by name.
            /// </summary>
            protected T Get<T>(string column)
            {
                object value = this[column];
                // DBNull.Value is a single shared instance, so comparing by reference finds every
                // null cell.
                if (value == DBNull.Value)
                    throw new StrongTypingException($"The value for column '{column}' in table '{Table.TableName}' is DBNull.", null);
                return (T)value;
            }
        }

        /// <summary>
        /// The id column is the only key, so users created in memory get ids -1, -2 and so on.
        /// </summary>
        public class uzytkownicyDataTable : TypedTable<uzytkownicyRow>
        {
            public uzytkownicyDataTable() : base("uzytkownicy",
                ("id", typeof(int), true), ("uid", typeof(string), false), ("Nazwa", typeof(string), false),
                ("Imie", typeof(string), false), ("Nazwisko", typeof(string), false), ("Haslo", typeof(string), false),
                ("phone", typeof(string), false), ("email", typeof(string), false), ("hidden", typeof(bool), false),
                ("hidden_description", typeof(string), false), ("DatePwdChange", typeof(DateTime), false), ("Role", typeof(string), false))
            {
                // New user rows start as not hidden, so reading hidden on a fresh row returns
                // false instead of throwing StrongTypingException.
                Columns["hidden"].DefaultValue = false;
            }

            public uzytkownicyRow NewuzytkownicyRow() => (uzytkownicyRow)NewRow();
            public void AdduzytkownicyRow(uzytkownicyRow row) => Rows.Add(row);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new uzytkownicyRow(builder);
        }

        public class uzytkownicyRow : TypedRow
        {
            internal uzytkownicyRow(DataRowBuilder builder) : base(builder) { }

            public int id { get => Get<int>(nameof(id)); set => this[nameof(id)] = value; }
            public string uid { get => Get<string>(nameof(uid)); set => this[nameof(uid)] = value; }
            public string Nazwa { get => Get<string>(nameof(Nazwa)); set => this[nameof(Nazwa)] = value; }
            public string Imie { get => Get<string>(nameof(Imie)); set => this[nameof(Imie)] = value; }
            public string Nazwisko { get => Get<string>(nameof(Nazwisko)); set => this[nameof(Nazwisko)] = value; }
            public string Haslo { get => Get<string>(nameof(Haslo)); set => this[nameof(Haslo)] = value; }
            public string phone { get => Get<string>(nameof(phone)); set => this[nameof(phone)] = value; }
            public string email { get => Get<string>(nameof(email)); set => this[nameof(email)] = value; }
            public bool hidden { get => Get<bool>(nameof(hidden)); set => this[nameof(hidden)] = value; }
            public string hidden_description { get => Get<string>(nameof(hidden_description)); set => this[nameof(hidden_description)] = value; }
            public DateTime DatePwdChange { get => Get<DateTime>(nameof(DatePwdChange)); set => this[nameof(DatePwdChange)] = value; }
            public string Role { get => Get<string>(nameof(Role)); set => this[nameof(Role)] = value; }

            public bool IsuidNull() => IsNull(nameof(uid));
            public bool IsemailNull() => IsNull(nameof(email));
            public bool IsphoneNull() => IsNull(nameof(phone));
            public bool Ishidden_descriptionNull() => IsNull(nameof(hidden_description));
            public bool IsDatePwdChangeNull() => IsNull(nameof(DatePwdChange));
            /// <summary>
            /// Sets the column to DBNull, after which IsDatePwdChangeNull returns true and the
            /// DatePwdChange getter throws.
            /// </summary>
            public void SetDatePwdChangeNull() => this[nameof(DatePwdChange)] = DBNull.Value;
            public bool IsRoleNull() => IsNull(nameof(Role));
        }

        /// <summary>
        /// Here id is passed with the key flag false, so it is neither unique nor auto-numbered and
        /// keeps whatever value the fill supplies.
        /// </summary>
        public class userNamesDataTable : TypedTable<userNamesRow>
        {
            public userNamesDataTable() : base("userNames",
                ("id", typeof(int), false), ("Imie", typeof(string), false), ("Nazwisko", typeof(string), false),
                ("stanowisko", typeof(string), false), ("certificate_number", typeof(string), false))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new userNamesRow(builder);
        }

        public class userNamesRow : TypedRow
        {
            internal userNamesRow(DataRowBuilder builder) : base(builder) { }

            public string Imie { get => Get<string>(nameof(Imie)); set => this[nameof(Imie)] = value; }
            public string Nazwisko { get => Get<string>(nameof(Nazwisko)); set => this[nameof(Nazwisko)] = value; }
            public string stanowisko { get => Get<string>(nameof(stanowisko)); set => this[nameof(stanowisko)] = value; }
            public string certificate_number { get => Get<string>(nameof(certificate_number)); set => this[nameof(certificate_number)] = value; }

            public bool IsstanowiskoNull() => IsNull(nameof(stanowisko));
            public bool Iscertificate_numberNull() => IsNull(nameof(certificate_number));
        }

        /// <summary>
        /// A role's Id is the parent column of the relation added in the DataSets constructor.
        /// </summary>
        public class UserPrincipalRoleDataTable : TypedTable<UserPrincipalRoleRow>
        {
            public UserPrincipalRoleDataTable() : base("UserPrincipalRole",
                ("Id", typeof(int), true), ("Name", typeof(string), false), ("IsEditable", typeof(bool), false))
            { }

            public UserPrincipalRoleRow NewUserPrincipalRoleRow() => (UserPrincipalRoleRow)NewRow();
            public void AddUserPrincipalRoleRow(UserPrincipalRoleRow row) => Rows.Add(row);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UserPrincipalRoleRow(builder);
        }

        public class UserPrincipalRoleRow : TypedRow
        {
            internal UserPrincipalRoleRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get => Get<int>(nameof(Id)); set => this[nameof(Id)] = value; }
            public string Name { get => Get<string>(nameof(Name)); set => this[nameof(Name)] = value; }
            public bool IsEditable { get => Get<bool>(nameof(IsEditable)); set => this[nameof(IsEditable)] = value; }
        }

        public class UserPrincipalValueDataTable : TypedTable<UserPrincipalValueRow>
        {
            public UserPrincipalValueDataTable() : base("UserPrincipalValue",
                ("Ref_IdRole", typeof(int), false), ("Functionality", typeof(int), false),
                ("Value", typeof(bool), false), ("Default", typeof(bool), false))
            {
                // The key is the pair of role and functionality. A second row with the same pair
                // raises ConstraintException, and Rows.Find takes both values in this order.
                PrimaryKey = new[] { Columns["Ref_IdRole"], Columns["Functionality"] };
            }

            public UserPrincipalValueRow NewUserPrincipalValueRow() => (UserPrincipalValueRow)NewRow();
            public void AddUserPrincipalValueRow(UserPrincipalValueRow row) => Rows.Add(row);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new UserPrincipalValueRow(builder);
        }

        public class UserPrincipalValueRow : TypedRow
        {
            internal UserPrincipalValueRow(DataRowBuilder builder) : base(builder) { }

            public int Ref_IdRole { get => Get<int>(nameof(Ref_IdRole)); set => this[nameof(Ref_IdRole)] = value; }
            public int Functionality { get => Get<int>(nameof(Functionality)); set => this[nameof(Functionality)] = value; }
            public bool Value { get => Get<bool>(nameof(Value)); set => this[nameof(Value)] = value; }
            public bool Default { get => Get<bool>(nameof(Default)); set => this[nameof(Default)] = value; }

            /// <summary>
            /// Value and Default accept DBNull through these setters, and the matching Is...Null
            /// test must come before reading them.
            /// </summary>
            public bool IsValueNull() => IsNull(nameof(Value));
            public void SetValueNull() => this[nameof(Value)] = DBNull.Value;
            public bool IsDefaultNull() => IsNull(nameof(Default));
            public void SetDefaultNull() => this[nameof(Default)] = DBNull.Value;

            /// <summary>The role row in the same data set; setting it copies the role's id.</summary>
            public UserPrincipalRoleRow UserPrincipalRoleRow
            {
                // Returns null when the table is in no DataSet or that set has no relation of this
                // name. It also returns null when no role row has this row's Ref_IdRole.
                get => Table.DataSet?.Relations["FK_UserPrincipalValue_UserPrincipalRole"] is DataRelation r ? (UserPrincipalRoleRow)GetParentRow(r) : null;
                set
                {
                    // A role from the same DataSet is linked through the relation, which copies
                    // the role's Id into Ref_IdRole. A role from elsewhere has its Id copied
                    // directly. Assigning null leaves Ref_IdRole unchanged.
                    if (Table.DataSet?.Relations["FK_UserPrincipalValue_UserPrincipalRole"] is DataRelation r && value?.Table.DataSet == Table.DataSet)
                        SetParentRow(value, r);
                    else if (value != null)
                        Ref_IdRole = value.Id;
                }
            }
        }

        /// <summary>
        /// The id column is auto-numbered from -1, so certificates added in memory get negative
        /// ids.
        /// </summary>
        public class EmployeeCertificatesDataTable : TypedTable<EmployeeCertificatesRow>
        {
            public EmployeeCertificatesDataTable() : base("EmployeeCertificates",
                ("id", typeof(int), true), ("ref_employee", typeof(int), false),
                ("document_type", typeof(string), false), ("certificate_number", typeof(string), false))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new EmployeeCertificatesRow(builder);
        }

        public class EmployeeCertificatesRow : TypedRow
        {
            internal EmployeeCertificatesRow(DataRowBuilder builder) : base(builder) { }

            public int ref_employee { get => Get<int>(nameof(ref_employee)); set => this[nameof(ref_employee)] = value; }
            public string document_type { get => Get<string>(nameof(document_type)); set => this[nameof(document_type)] = value; }
            public string certificate_number { get => Get<string>(nameof(certificate_number)); set => this[nameof(certificate_number)] = value; }

            public bool Iscertificate_numberNull() => IsNull(nameof(certificate_number));
        }
    
        public class ActivityDataTable : TypedTable<ActivityRow>
        {
            /// <summary>
            /// IdDocument is a long, unlike the int ids in the other tables, and History stores a
            /// byte array.
            /// </summary>
            public ActivityDataTable() : base("Activity",
                ("Id", typeof(int), true), ("IdUser", typeof(int), false), ("IdDocument", typeof(long), false),
                ("ActivityType", typeof(int), false), ("Date", typeof(DateTime), false), ("FirstName", typeof(string), false),
                ("SurName", typeof(string), false), ("History", typeof(byte[]), false))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ActivityRow(builder);
        }

        public class ActivityRow : TypedRow
        {
            internal ActivityRow(DataRowBuilder builder) : base(builder) { }

            public byte[] History { get => Get<byte[]>(nameof(History)); set => this[nameof(History)] = value; }

            /// <summary>
            /// History is read through Get, so this test must come before reading it for a row
            /// whose History may be DBNull.
            /// </summary>
            public bool IsHistoryNull() => IsNull(nameof(History));
        }
}
}
