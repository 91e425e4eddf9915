/*
 * Reads and writes the dictionary tables through SqlDataAdapter. KDictTableAdapter takes a table
 * name and an ordered list of (column, SqlDbType) pairs. On first use it builds from them a SELECT
 * for Fill plus INSERT, UPDATE and DELETE commands for Update; the subclasses only supply those
 * lists. Callers set Connection and then Transaction so every command runs on their open
 * connection and transaction. The typed tables from KDictionariesDataSet give Fill the row classes
 * and give Update the row states to act on.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using static KDictionaries.Database.KDictionariesDataSet;

namespace KDictionaries.Database.KDictionariesDataSetTableAdapters
{
    /// <summary>
    /// Common part of the dictionary table adapters, in the form of DictAgeGroupTableAdapter: a
    /// SqlDataAdapter on the caller's connection and transaction whose SQL is built from the table
    /// name and its columns (id is the identity key; every value goes in as a parameter).
    /// </summary>
    [DesignerCategory("code")]
    public abstract class KDictTableAdapter<TTable> : Component where TTable : DataTable
    {
        /// <summary>
        /// The table name is used both in the SQL text and as the mapped DataSet table name.
        /// </summary>
        private readonly string _table;
        /// <summary>
        /// Columns besides id, in the order the INSERT and UPDATE list them.
        /// </summary>
        private readonly (string Name, SqlDbType Type)[] _columns;
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlTransaction _transaction;
        /// <summary>
        /// Built lazily; its only command, at index 0, is the SELECT that Fill runs.
        /// </summary>
        private SqlCommand[] _commandCollection;

        protected KDictTableAdapter(string table, params (string Name, SqlDbType Type)[] columns)
        {
            _table = table;
            _columns = columns;
            // Fill empties the table first unless a caller turns this off.
            ClearBeforeFill = true;
        }

        protected internal SqlDataAdapter Adapter
        {
            get
            {
                // Built on first use, so Connection, Transaction and Fill all see the same
                // commands.
                if (_adapter == null)
                    InitAdapter();
                return _adapter;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SqlConnection Connection
        {
            get
            {
                // Without a connection set, a new SqlConnection is made from the settings'
                // bridazaConnectionString.
                if (_connection == null)
                    _connection = new SqlConnection(Properties.Settings.Default.bridazaConnectionString);
                return _connection;
            }
            set
            {
                // Stored first so that Adapter and CommandCollection, if built right here, pick up
                // the new connection through the getter instead of making a default one. The
                // assignments below then cover commands built earlier.
                _connection = value;
                Adapter.InsertCommand.Connection = value;
                Adapter.DeleteCommand.Connection = value;
                Adapter.UpdateCommand.Connection = value;
                foreach (var command in CommandCollection)
                    command.Connection = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SqlTransaction Transaction
        {
            get { return _transaction; }
            set
            {
                // Every command must carry the transaction, because SqlClient will not run a
                // command on a connection with a pending transaction unless its Transaction is
                // set. Set Connection before this, as the object initializers in the callers do.
                _transaction = value;
                foreach (var command in CommandCollection)
                    command.Transaction = _transaction;
                Adapter.DeleteCommand.Transaction = _transaction;
                Adapter.InsertCommand.Transaction = _transaction;
                Adapter.UpdateCommand.Transaction = _transaction;
            }
        }

        protected SqlCommand[] CommandCollection
        {
            get
            {
                if (_commandCollection == null)
                    _commandCollection = new[] { new SqlCommand($"SELECT {_table}.*\r\nFROM {_table}", Connection) };
                return _commandCollection;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ClearBeforeFill { get; set; }

        private static SqlParameter CreateParameter(string name, SqlDbType type, string sourceColumn, DataRowVersion version, bool sourceColumnNullMapping = false)
        {
            return new SqlParameter(name, type, 0, ParameterDirection.Input, 0, 0, sourceColumn, version, sourceColumnNullMapping, null, "", "", "");
        }

        /// <summary>
        /// The columns may hold NULL, so each original value is matched as the designer does for
        /// nullable columns: (@IsNull_x = 1 AND [x] IS NULL) OR ([x] = @Original_x).
        /// </summary>
        private void InitAdapter()
        {
            _adapter = new SqlDataAdapter();
            // "Table" is the name DbDataAdapter gives the first result set, so the rows it returns
            // map to the _table table with same-named columns.
            var mapping = new DataTableMapping { SourceTable = "Table", DataSetTable = _table };
            mapping.ColumnMappings.Add("id", "id");
            foreach (var c in _columns)
                mapping.ColumnMappings.Add(c.Name, c.Name);
            _adapter.TableMappings.Add(mapping);

            var names = _columns.Select(c => c.Name).ToArray();
            var select = $"SELECT id, {string.Join(", ", names)} FROM {_table}";
            // For dict_room the clause is ([id] = @Original_id) AND ((@IsNull_name = 1 AND [name]
            // IS NULL) OR ([name] = @Original_name)), and the same again for status. If the
            // database row no longer matches the values read, no row is affected and Update throws
            // DBConcurrencyException.
            var where = "([id] = @Original_id)" + string.Concat(names.Select(n => $" AND ((@IsNull_{n} = 1 AND [{n}] IS NULL) OR ([{n}] = @Original_{n}))"));

            var deleteCommand = new SqlCommand($"DELETE FROM [{_table}] WHERE ({where})", Connection);
            AddOriginalParameters(deleteCommand);
            _adapter.DeleteCommand = deleteCommand;

            // id is left out because the database assigns it. For dict_room this runs INSERT INTO
            // [dict_room] ([name], [status]) VALUES (@name, @status) and then SELECT id, name,
            // status FROM dict_room WHERE (id = SCOPE_IDENTITY()); the adapter copies that row
            // back, replacing the negative id.
            var insertCommand = new SqlCommand($"INSERT INTO [{_table}] ({string.Join(", ", names.Select(n => $"[{n}]"))}) VALUES ({string.Join(", ", names.Select(n => "@" + n))});\r\n{select} WHERE (id = SCOPE_IDENTITY())", Connection);
            AddCurrentParameters(insertCommand);
            _adapter.InsertCommand = insertCommand;

            // SET takes the Current values and WHERE the Original ones; the row is then read back
            // by @id so values set by the database reach the DataRow.
            var updateCommand = new SqlCommand($"UPDATE [{_table}] SET {string.Join(", ", names.Select(n => $"[{n}] = @{n}"))} WHERE ({where});\r\n{select} WHERE (id = @id)", Connection);
            AddCurrentParameters(updateCommand);
            AddOriginalParameters(updateCommand);
            // @id uses the Current id for the read-back SELECT. SqlClient binds parameters by
            // name, so their order does not matter.
            updateCommand.Parameters.Add(CreateParameter("@id", SqlDbType.Int, "id", DataRowVersion.Current));
            _adapter.UpdateCommand = updateCommand;
        }

        private void AddCurrentParameters(SqlCommand command)
        {
            foreach (var c in _columns)
                command.Parameters.Add(CreateParameter("@" + c.Name, c.Type, c.Name, DataRowVersion.Current));
        }

        private void AddOriginalParameters(SqlCommand command)
        {
            command.Parameters.Add(CreateParameter("@Original_id", SqlDbType.Int, "id", DataRowVersion.Original));
            foreach (var c in _columns)
            {
                var isNull = CreateParameter("@IsNull_" + c.Name, SqlDbType.Int, c.Name, DataRowVersion.Original, true);
                command.Parameters.Add(isNull);
                command.Parameters.Add(CreateParameter("@Original_" + c.Name, c.Type, c.Name, DataRowVersion.Original));
            }
        }

        public virtual int Fill(TTable dataTable)
        {
            // Set on every call so the SELECT from CommandCollection, with its current connection
            // and transaction, is the one run.
            Adapter.SelectCommand = CommandCollection[0];
            if (ClearBeforeFill)
                dataTable.Clear();
            // Returns the number of rows added or refreshed. When the table is not cleared first,
            // rows whose id already exists are updated in place through the primary key.
            return Adapter.Fill(dataTable);
        }

        public virtual int Update(TTable dataTable)
        {
            // Runs INSERT, UPDATE or DELETE for each row by its RowState, skips unchanged rows and
            // accepts changes on each row that succeeds. It returns the count of rows saved.
            return Adapter.Update(dataTable);
        }

        public virtual int Update(DataRow[] dataRows)
        {
            return Adapter.Update(dataRows);
        }
    }

    /// <summary>
    /// Each subclass lists the columns after id in the typed table's order, with the SqlDbType used
    /// for their parameters.
    /// </summary>
    public class dict_age_groupTableAdapter : KDictTableAdapter<dict_age_groupDataTable>
    {
        public dict_age_groupTableAdapter() : base("dict_age_group", ("name", SqlDbType.NVarChar), ("age_from", SqlDbType.Int), ("age_to", SqlDbType.Int)) { }
    }

    public class dict_job_titleTableAdapter : KDictTableAdapter<dict_job_titleDataTable>
    {
        public dict_job_titleTableAdapter() : base("dict_job_title", ("name", SqlDbType.NVarChar), ("kind", SqlDbType.Int), ("status", SqlDbType.Int)) { }
    }

    public class dict_branchTableAdapter : KDictTableAdapter<dict_branchDataTable>
    {
        public dict_branchTableAdapter() : base("dict_branch", ("name", SqlDbType.NVarChar), ("status", SqlDbType.Int), ("description", SqlDbType.NVarChar), ("short_name", SqlDbType.NVarChar)) { }
    }

    public class dict_employee_teamTableAdapter : KDictTableAdapter<dict_employee_teamDataTable>
    {
        public dict_employee_teamTableAdapter() : base("dict_employee_team", ("name", SqlDbType.NVarChar), ("status", SqlDbType.Int), ("description", SqlDbType.NVarChar), ("short_name", SqlDbType.NVarChar)) { }
    }

    public class DictSpecialityTableAdapter : KDictTableAdapter<DictSpecialityDataTable>
    {
        /// <summary>
        /// Works on the dict_speciality table, with name as its only column.
        /// </summary>
        public DictSpecialityTableAdapter() : base("dict_speciality", ("name", SqlDbType.NVarChar)) { }
    }

    public class dict_specialists_document_typesTableAdapter : KDictTableAdapter<dict_specialists_document_typesDataTable>
    {
        public dict_specialists_document_typesTableAdapter() : base("dict_specialists_document_types", ("ref_dict_specialists", SqlDbType.Int), ("document_code", SqlDbType.NVarChar)) { }
    }

    /// <summary>Adapter of an id / name / status dictionary.</summary>
    public abstract class UniversalTableAdapter<TTable> : KDictTableAdapter<TTable> where TTable : DataTable
    {
        /// <summary>
        /// Columns name and status, in the same order UniversalTable gives the typed table.
        /// </summary>
        protected UniversalTableAdapter(string table) : base(table, ("name", SqlDbType.NVarChar), ("status", SqlDbType.Int)) { }
    }

    public class dict_specialistsTableAdapter : UniversalTableAdapter<dict_specialistsDataTable> { public dict_specialistsTableAdapter() : base("dict_specialists") { } }
    public class dict_document_statusTableAdapter : UniversalTableAdapter<dict_document_statusDataTable> { public dict_document_statusTableAdapter() : base("dict_document_status") { } }
    public class dict_employment_kindTableAdapter : UniversalTableAdapter<dict_employment_kindDataTable> { public dict_employment_kindTableAdapter() : base("dict_employment_kind") { } }
    public class dict_form_of_resocializationTableAdapter : UniversalTableAdapter<dict_form_of_resocializationDataTable> { public dict_form_of_resocializationTableAdapter() : base("dict_form_of_resocialization") { } }
    public class dict_ipetTableAdapter : UniversalTableAdapter<dict_ipetDataTable> { public dict_ipetTableAdapter() : base("dict_ipet") { } }
    public class dict_kind_of_diagnosisTableAdapter : UniversalTableAdapter<dict_kind_of_diagnosisDataTable> { public dict_kind_of_diagnosisTableAdapter() : base("dict_kind_of_diagnosis") { } }
    public class dict_kind_of_eventTableAdapter : UniversalTableAdapter<dict_kind_of_eventDataTable> { public dict_kind_of_eventTableAdapter() : base("dict_kind_of_event") { } }
    public class dict_kind_of_event_wwrdTableAdapter : UniversalTableAdapter<dict_kind_of_event_wwrdDataTable> { public dict_kind_of_event_wwrdTableAdapter() : base("dict_kind_of_event_wwrd") { } }
    public class dict_kind_of_therapyTableAdapter : UniversalTableAdapter<dict_kind_of_therapyDataTable> { public dict_kind_of_therapyTableAdapter() : base("dict_kind_of_therapy") { } }
    public class dict_method_and_toolTableAdapter : UniversalTableAdapter<dict_method_and_toolDataTable> { public dict_method_and_toolTableAdapter() : base("dict_method_and_tool") { } }
    public class dict_roomTableAdapter : UniversalTableAdapter<dict_roomDataTable> { public dict_roomTableAdapter() : base("dict_room") { } }
    /// <summary>
    /// Written out in full because ref_type_of_service follows name and status.
    /// </summary>
    public class dict_serviceTableAdapter : KDictTableAdapter<dict_serviceDataTable>
    {
        public dict_serviceTableAdapter() : base("dict_service", ("name", SqlDbType.NVarChar), ("status", SqlDbType.Int), ("ref_type_of_service", SqlDbType.Int)) { }
    }
    public class dict_therapy_statusTableAdapter : UniversalTableAdapter<dict_therapy_statusDataTable> { public dict_therapy_statusTableAdapter() : base("dict_therapy_status") { } }
    public class dict_type_of_disabilityTableAdapter : UniversalTableAdapter<dict_type_of_disabilityDataTable> { public dict_type_of_disabilityTableAdapter() : base("dict_type_of_disability") { } }
    public class dict_type_of_disorderTableAdapter : UniversalTableAdapter<dict_type_of_disorderDataTable> { public dict_type_of_disorderTableAdapter() : base("dict_type_of_disorder") { } }
    public class dict_type_of_establishmentsTableAdapter : UniversalTableAdapter<dict_type_of_establishmentsDataTable> { public dict_type_of_establishmentsTableAdapter() : base("dict_type_of_establishments") { } }
    public class dict_type_of_family_supportTableAdapter : UniversalTableAdapter<dict_type_of_family_supportDataTable> { public dict_type_of_family_supportTableAdapter() : base("dict_type_of_family_support") { } }
    /// <summary>
    /// Like the other UniversalTableAdapter subclasses, it passes only its table name.
    /// </summary>
    public class dict_type_of_serviceTableAdapter : UniversalTableAdapter<dict_type_of_serviceDataTable> { public dict_type_of_serviceTableAdapter() : base("dict_type_of_service") { } }
}
