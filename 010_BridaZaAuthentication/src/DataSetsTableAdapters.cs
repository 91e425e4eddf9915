/*
 * Maps the tables of DataSets onto SQL Server through a shared base class. Each adapter names its
 * table, key columns and other columns, and the base builds from those names the SELECT, the
 * parameterised commands and the INSERT, UPDATE and DELETE commands. The caller sets Connection
 * and Transaction before any call. Reads go through FillWith, which clears the target table and
 * lets SqlDataAdapter open and close a closed connection. Scalar opens the connection itself only
 * when it finds it closed. Update writes back a table's added, modified and deleted rows. Role and
 * functionality checks run in SQL by matching names inside comma separated role lists.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BridaZa.Authentication.DataSetsTableAdapters
{
    /// <summary>
    /// Common part of the adapters of <see cref="DataSets"/>: they work on the caller's SQL Server
    /// connection and transaction, take every value as a parameter and clear a table before filling it.
    /// </summary>
    public abstract class DataSetsTableAdapterBase : IDisposable
    {
        /// <summary>
        /// Both are set by the caller before any call and every command is created on them. A
        /// SqlTransaction needs an open connection, so with a transaction all reads and writes join
        /// it.
        /// </summary>
        public SqlConnection Connection { get; set; }
        public SqlTransaction Transaction { get; set; }

        /// <summary>The connection and transaction are the caller's: nothing of the adapter's own to free.</summary>
        public void Dispose() { }

        /// <summary>Database table, its key columns (the first is an identity when <see cref="IdentityKey"/>) and the other columns.</summary>
        protected abstract string DbTable { get; }
        protected abstract string[] KeyColumns { get; }
        protected abstract string[] DataColumns { get; }
        /// <summary>
        /// When true, the database fills the first key column: inserts leave every key column out
        /// and read the new value back.
        /// </summary>
        protected virtual bool IdentityKey => true;

        /// <summary>
        /// Keys come first, then the other columns, each in brackets. For userNamesTableAdapter
        /// this is SELECT [id], [Imie], [Nazwisko] FROM [uzytkownicy]. Callers append WHERE or
        /// ORDER BY to it.
        /// </summary>
        protected string SelectAll => $"SELECT {string.Join(", ", KeyColumns.Concat(DataColumns).Select(c => $"[{c}]"))} FROM [{DbTable}]";

        protected SqlCommand Command(string sql, params (string Name, object Value)[] parameters)
        {
            var command = new SqlCommand(sql, Connection, Transaction);
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            return command;
        }

        protected int FillWith(DataTable table, string sql, params (string Name, object Value)[] parameters)
        {
            // Clearing first makes a refill replace the rows instead of adding to them. The
            // returned count is the number of rows loaded.
            table.Clear();
            using var adapter = new SqlDataAdapter(Command(sql, parameters));
            return adapter.Fill(table);
        }

        /// <summary>
        /// T is a typed table with a parameterless constructor. It is filled through FillWith and
        /// the row count is dropped.
        /// </summary>
        protected T Get<T>(string sql, params (string Name, object Value)[] parameters) where T : DataTable, new()
        {
            var table = new T();
            FillWith(table, sql, parameters);
            return table;
        }

        protected object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            // Records whether this call opened the connection, so that it closes only what it
            // opened. A connection that was already open, such as one holding the caller's
            // transaction, stays open.
            bool open = Connection.State != ConnectionState.Open;
            if (open) Connection.Open();
            try
            {
                using var command = Command(sql, parameters);
                object value = command.ExecuteScalar();
                // A database NULL becomes null, so callers can cast the result straight to int?.
                return value == DBNull.Value ? null : value;
            }
            finally
            {
                if (open) Connection.Close();
            }
        }

        /// <summary>
        /// Unchanged and detached rows are left out. Deleted rows are included so that their DELETE
        /// is sent.
        /// </summary>
        public int Update(DataTable table) => Update(table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted));

        public int Update(DataRow row) => Update(new[] { row });

        public int Update(DataRow[] rows)
        {
            // With an identity key the key is not inserted. Otherwise every key column must
            // already be set in the new row.
            string[] setColumns = IdentityKey ? DataColumns : KeyColumns.Concat(DataColumns).ToArray();
            // For a single key id this is [id] = @id. For UserPrincipalValue it is [Ref_IdRole] =
            // @Ref_IdRole AND [Functionality] = @Functionality.
            string where = string.Join(" AND ", KeyColumns.Select(c => $"[{c}] = @{c}"));
            var insert = new SqlCommand($"INSERT INTO [{DbTable}] ({string.Join(", ", setColumns.Select(c => $"[{c}]"))}) VALUES ({string.Join(", ", setColumns.Select(c => "@" + c))})"
                + (IdentityKey ? $"; SELECT CAST(SCOPE_IDENTITY() AS int) AS [{KeyColumns[0]}]" : string.Empty), Connection, Transaction);
            // FirstReturnedRecord copies the SCOPE_IDENTITY row, aliased to the first key column,
            // into the inserted DataRow, which then holds its database id. Without an identity
            // nothing is read back.
            insert.UpdatedRowSource = IdentityKey ? UpdateRowSource.FirstReturnedRecord : UpdateRowSource.None;
            var update = new SqlCommand($"UPDATE [{DbTable}] SET {string.Join(", ", DataColumns.Select(c => $"[{c}] = @{c}"))} WHERE {where}", Connection, Transaction);
            var delete = new SqlCommand($"DELETE FROM [{DbTable}] WHERE {where}", Connection, Transaction);
            foreach (var c in setColumns)
                insert.Parameters.Add(new SqlParameter { ParameterName = "@" + c, SourceColumn = c });
            // Key parameters take the row's original values, so the WHERE finds the stored row.
            // Key columns are not in SET, so an update never changes the key itself.
            foreach (var c in KeyColumns.Concat(DataColumns))
                update.Parameters.Add(new SqlParameter { ParameterName = "@" + c, SourceColumn = c, SourceVersion = KeyColumns.Contains(c) ? DataRowVersion.Original : DataRowVersion.Current });
            // A deleted row keeps only its original version, so the key is read from there.
            foreach (var c in KeyColumns)
                delete.Parameters.Add(new SqlParameter { ParameterName = "@" + c, SourceColumn = c, SourceVersion = DataRowVersion.Original });
            using var adapter = new SqlDataAdapter { InsertCommand = insert, UpdateCommand = update, DeleteCommand = delete };
            // SqlDataAdapter picks the command for each row by the row's state and returns the
            // number of rows affected. An UPDATE or DELETE that matches no row makes it throw
            // DBConcurrencyException.
            return adapter.Update(rows);
        }
    }

    public class uzytkownicyTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "uzytkownicy";
        protected override string[] KeyColumns => new[] { "id" };
        /// <summary>
        /// Role holds comma separated role names. The role queries strip its spaces and wrap it in
        /// commas, so "Admin, Nurse" becomes ",Admin,Nurse," and matches '%,Nurse,%' but not a role
        /// named "Nur".
        /// </summary>
        protected override string[] DataColumns => new[] { "uid", "Nazwa", "Imie", "Nazwisko", "Haslo", "phone", "email", "hidden", "hidden_description", "DatePwdChange", "Role" };

        public int Fill(DataSets.uzytkownicyDataTable table) => FillWith(table, SelectAll);
        public DataSets.uzytkownicyDataTable GetUsers() => Get<DataSets.uzytkownicyDataTable>(SelectAll + " ORDER BY [Nazwisko], [Imie]");
        public int FillById(DataSets.uzytkownicyDataTable table, int id) => FillWith(table, SelectAll + " WHERE [id] = @id", ("@id", id));
        public DataSets.uzytkownicyDataTable GetDataById(int id) => Get<DataSets.uzytkownicyDataTable>(SelectAll + " WHERE [id] = @id", ("@id", id));
        public DataSets.uzytkownicyDataTable GetUserByName(string name) => Get<DataSets.uzytkownicyDataTable>(SelectAll + " WHERE [Nazwa] = @nazwa", ("@nazwa", name));

        /// <summary>The user with this login whose stored hash is the hash of this login and password.</summary>
        public DataSets.uzytkownicyDataTable GetDataToLogin(string username, string password)
            => Get<DataSets.uzytkownicyDataTable>(SelectAll + " WHERE [Nazwa] = @nazwa AND [Haslo] = @haslo",
                ("@nazwa", username), ("@haslo", KomIdentity.GetPasswordHash(username, password)));

        /// <summary>The user remembered on this Windows account under the given key.</summary>
        public int FillByRememberPassword(DataSets.uzytkownicyDataTable table, string key, string systemUserId)
            => FillWith(table, SelectAll + " WHERE [id] IN (SELECT [UserId] FROM [UserAutoLogin] WHERE [Key] = @key AND [SystemUserId] = @sid)",
                ("@key", key), ("@sid", systemUserId));

        /// <summary>
        /// COUNT(*) returns a row even when nothing matches, so the result is 0, not null.
        /// </summary>
        public int? CountUserByNazwa(string nazwa) => (int?)Scalar("SELECT COUNT(*) FROM [uzytkownicy] WHERE [Nazwa] = @nazwa", ("@nazwa", nazwa));

        /// <summary>The number of other users with this login.</summary>
        public int? CheckIfExistsLogin(string nazwa, int id)
            => (int?)Scalar("SELECT COUNT(*) FROM [uzytkownicy] WHERE [Nazwa] = @nazwa AND [id] <> @id", ("@nazwa", nazwa), ("@id", id));

        /// <summary>The number of active users other than userId holding the role in their comma separated roles.</summary>
        public object ScalarQueryCountRoleWithoutUser(string role, int userId)
            => Scalar("SELECT COUNT(*) FROM [uzytkownicy] WHERE [id] <> @id AND [hidden] = 0 AND ',' + REPLACE(ISNULL([Role], ''), ' ', '') + ',' LIKE '%,' + @role + ',%'",
                ("@id", userId), ("@role", role));
    }

    /// <summary>
    /// Reads only id, first name and surname from the users table. GetUsersForDocument aliases that
    /// table as u because the filter text refers to u, and STUFF drops the leading ", " so job
    /// titles read "A, B". For example, with roles "A,B", where A has Value 1 and B has Value 0,
    /// the user is excluded.
    /// </summary>
    public class userNamesTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "uzytkownicy";
        protected override string[] KeyColumns => new[] { "id" };
        protected override string[] DataColumns => new[] { "Imie", "Nazwisko" };

        /// <summary>
        /// Active users with their job titles and their certificate number for the document type
        /// (none when the type is empty), limited as <see cref="ForPatientAndFunctionality"/>.
        /// </summary>
        public DataSets.userNamesDataTable GetUsersForDocument(string documentType, int? patient, int functionality)
            => Get<DataSets.userNamesDataTable>(
                "SELECT u.[id], u.[Imie], u.[Nazwisko], "
                + "STUFF((SELECT ', ' + j.[name] FROM [employee_profession] p JOIN [dict_job_title] j ON j.[id] = p.[ref_dict_profession] WHERE p.[ref_employee] = u.[id] FOR XML PATH('')), 1, 2, '') AS [stanowisko], "
                + "(SELECT TOP 1 c.[certificate_number] FROM [employee_certificate] c WHERE c.[ref_employee] = u.[id] AND c.[document_type] = @type) AS [certificate_number] "
                + "FROM [uzytkownicy] u WHERE u.[hidden] = 0 AND " + ForPatientAndFunctionality + " ORDER BY u.[Nazwisko], u.[Imie]",
                ("@type", documentType), ("@patient", patient), ("@functionality", functionality));

        /// <summary>
        /// The user u is assigned to the patient (any user when @patient is null), and the user's roles
        /// grant the functionality as UserPrincipal merges them: a role's true value or default grants
        /// it, a role's false value denies it (None is everyone's).
        /// </summary>
        internal const string ForPatientAndFunctionality =
            "(@patient IS NULL OR u.[id] IN (SELECT pe.[ref_employee] FROM [patient_employee] pe WHERE pe.[ref_patient] = @patient)) "
            + "AND (@functionality = 0 OR (EXISTS (" + UserRoleValues + " AND (v.[Value] = 1 OR v.[Default] = 1)) AND NOT EXISTS (" + UserRoleValues + " AND v.[Value] = 0)))";

        /// <summary>The functionality's values in the roles named in u's comma separated roles.</summary>
        private const string UserRoleValues = "SELECT 1 FROM [UserPrincipalValue] v JOIN [UserPrincipalRole] r ON r.[Id] = v.[Ref_IdRole] "
            + "WHERE v.[Functionality] = @functionality AND ',' + REPLACE(COALESCE(u.[Role], ''), ' ', '') + ',' LIKE '%,' + r.[Name] + ',%'";
    }

    public class UserPrincipalRoleTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "UserPrincipalRole";
        protected override string[] KeyColumns => new[] { "Id" };
        protected override string[] DataColumns => new[] { "Name", "IsEditable" };

        /// <summary>
        /// Both read every role, in no set order.
        /// </summary>
        public int Fill(DataSets.UserPrincipalRoleDataTable table) => FillWith(table, SelectAll);
        public DataSets.UserPrincipalRoleDataTable GetData() => Get<DataSets.UserPrincipalRoleDataTable>(SelectAll);
    }

    public class UserPrincipalValueTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "UserPrincipalValue";
        protected override string[] KeyColumns => new[] { "Ref_IdRole", "Functionality" };
        protected override string[] DataColumns => new[] { "Value", "Default" };
        /// <summary>
        /// The role and functionality pair is the key, and inserts write both values as given in
        /// the row.
        /// </summary>
        protected override bool IdentityKey => false;

        public int Fill(DataSets.UserPrincipalValueDataTable table) => FillWith(table, SelectAll);
        public DataSets.UserPrincipalValueDataTable GetData() => Get<DataSets.UserPrincipalValueDataTable>(SelectAll);

        /// <summary>The values of every role named in the comma separated list.</summary>
        public DataSets.UserPrincipalValueDataTable GetDataByRoles(string roles)
            => Get<DataSets.UserPrincipalValueDataTable>(SelectAll + " WHERE [Ref_IdRole] IN (SELECT [Id] FROM [UserPrincipalRole] WHERE ',' + @roles + ',' LIKE '%,' + [Name] + ',%')",
                ("@roles", roles));
    }

    public class EmployeeCertificatesTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "employee_certificate";
        protected override string[] KeyColumns => new[] { "id" };
        protected override string[] DataColumns => new[] { "ref_employee", "document_type", "certificate_number" };

        /// <summary>
        /// Clears the table and loads every certificate of that employee.
        /// </summary>
        public int FillByEmployeeId(DataSets.EmployeeCertificatesDataTable table, int employeeId)
            => FillWith(table, SelectAll + " WHERE [ref_employee] = @id", ("@id", employeeId));
    }

    public class ActivityTableAdapter : DataSetsTableAdapterBase
    {
        protected override string DbTable => "Activity";
        protected override string[] KeyColumns => new[] { "Id" };
        /// <summary>
        /// The user's first name and surname are stored in each activity row next to IdUser, and
        /// Update writes them as the row holds them.
        /// </summary>
        protected override string[] DataColumns => new[] { "IdUser", "IdDocument", "ActivityType", "Date", "FirstName", "SurName", "History" };

        /// <summary>
        /// Because the table is cleared first, it holds at most the one activity with that Id.
        /// </summary>
        public int FillById(DataSets.ActivityDataTable table, int id) => FillWith(table, SelectAll + " WHERE [Id] = @id", ("@id", id));
    }
}
