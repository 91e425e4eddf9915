/*
 * Defines the typed tables and rows of the dictionary tables on top of DataTable and DataRow.
 * KDictTable gives each table an auto-numbered id primary key followed by the columns its
 * constructor lists. It also makes NewRow and Fill build the table's own row class through a
 * factory delegate. KDictRow gives each row typed getters that throw StrongTypingException on
 * DBNull, and setters that write through the column name. UniversalTable and UniversalRow add the
 * name and status pair shared by most dictionaries; the rest are thin per-table classes with New
 * and Add row helpers.
 */
using System;
using System.Data;

namespace KDictionaries.Database
{
    /// <summary>
    /// Typed data set of the dictionary tables, filled and saved by the adapters in
    /// KDictionariesDataSetTableAdapters. Holds only the tables, columns and row events the files use.
    /// </summary>
    public partial class KDictionariesDataSet : DataSet
    {
        /// <summary>
        /// Adds no tables: the nested table classes are created and filled on their own, as the
        /// look-ups in Dictionaries do.
        /// </summary>
        public KDictionariesDataSet()
        {
            DataSetName = nameof(KDictionariesDataSet);
        }

        /// <summary>Common part of the typed tables: an identity id column and the given others.</summary>
        public abstract class KDictTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Makes the table's row object from the builder that DataTable passes in;
            /// NewRowFromBuilder calls it, so every row in the table is a TRow.
            /// </summary>
            private readonly Func<DataRowBuilder, TRow> _create;

            /// <summary>
            /// Sets up the columns in a fixed order: id first, then each (Name, Type) pair in the
            /// order given, which is the order the subclasses and the adapters' column lists use.
            /// </summary>
            protected KDictTable(string name, Func<DataRowBuilder, TRow> create, params (string Name, Type Type)[] columns)
            {
                _create = create;
                TableName = name;
                var id = Columns.Add("id", typeof(int));
                // New rows get negative ids until the database gives them theirs.
                id.AutoIncrement = true;
                // With seed -1 and step -1, three new rows get ids -1, -2 and -3. After an insert,
                // the adapter's trailing SELECT on SCOPE_IDENTITY() writes the real id back over
                // these.
                id.AutoIncrementSeed = -1;
                id.AutoIncrementStep = -1;
                id.AllowDBNull = false;
                // Unique plus the primary key let Rows.Find look a row up by id. Adding a second
                // row with an id already in the table throws ConstraintException.
                id.Unique = true;
                PrimaryKey = new[] { id };
                // These columns keep the DataColumn default of allowing DBNull, so rows filled
                // with NULLs load fine and only the typed getters throw.
                foreach (var (colName, type) in columns)
                    Columns.Add(colName, type);
            }

            /// <summary>
            /// Reads Rows.Count, so it also counts deleted rows whose deletion has not yet been
            /// accepted.
            /// </summary>
            public int Count => Rows.Count;
            /// <summary>
            /// The cast holds because NewRowFromBuilder creates every row; an index out of range
            /// throws IndexOutOfRangeException.
            /// </summary>
            public TRow this[int index] => (TRow)Rows[index];
            /// <summary>
            /// Tells DataTable which row class to use when it builds row arrays, such as the result
            /// of Select.
            /// </summary>
            protected override Type GetRowType() => typeof(TRow);
            /// <summary>
            /// DataTable calls this hook from NewRow and while Fill loads rows; it hands creation
            /// to the factory given to the constructor.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => _create(builder);
        }

        /// <summary>Common part of the typed rows: a DBNull column read throws as in a generated data set.</summary>
        public abstract class KDictRow : DataRow
        {
            protected KDictRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The cast is an unboxing or reference cast, so T must match the column type exactly:
            /// Get&lt;int&gt; on an int column works, while Get&lt;long&gt; on it throws
            /// InvalidCastException. A DBNull value throws StrongTypingException naming the column
            /// and table, for example "The value for column 'status' in table 'dict_room' is
            /// DBNull."
            /// </summary>
            protected T Get<T>(string column)
            {
                object value = this[column];
                if (value == DBNull.Value)
                    throw new StrongTypingException($"The value for column '{column}' in table '{Table.TableName}' is DBNull.", null);
                return (T)value;
            }

            /// <summary>
            /// The setters write through the row indexer, which converts the value to the column
            /// type or throws. Setting id on a new row replaces its negative auto number.
            /// </summary>
            public int id { get => Get<int>(nameof(id)); set => this[nameof(id)] = value; }
            /// <summary>
            /// Looks the column up by name, so it works only on tables that have a name column.
            /// </summary>
            public string name { get => Get<string>(nameof(name)); set => this[nameof(name)] = value; }
        }

        /// <summary>Rows of the id / name / status dictionaries.</summary>
        public abstract class UniversalRow : KDictRow
        {
            protected UniversalRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Works only on tables whose columns include status. dict_job_title, dict_branch,
            /// dict_employee_team and dict_service list that column by hand rather than through
            /// UniversalTable.
            /// </summary>
            public int status { get => Get<int>(nameof(status)); set => this[nameof(status)] = value; }
        }

        /// <summary>Tables of the id / name / status dictionaries.</summary>
        public abstract class UniversalTable<TRow> : KDictTable<TRow> where TRow : UniversalRow
        {
            /// <summary>
            /// The columns end up as id, name, status, which matches the column list of
            /// UniversalTableAdapter.
            /// </summary>
            protected UniversalTable(string name, Func<DataRowBuilder, TRow> create)
                : base(name, create, ("name", typeof(string)), ("status", typeof(int))) { }
        }

        #region Age groups

        /// <summary>
        /// Has name, age_from and age_to columns, but its row class exposes only id and name, and
        /// it has no New or Add row helpers.
        /// </summary>
        public class DictAgeGroupDataTable : KDictTable<DictAgeGroupRow>
        {
            public DictAgeGroupDataTable() : base("DictAgeGroup", b => new DictAgeGroupRow(b),
                ("name", typeof(string)), ("age_from", typeof(int)), ("age_to", typeof(int))) { }
        }

        public class DictAgeGroupRow : KDictRow
        {
            /// <summary>
            /// Has no accessors of its own, so age_from and age_to can be read only through the row
            /// indexer.
            /// </summary>
            internal DictAgeGroupRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Same columns as DictAgeGroup under the dict_age_group table name, with typed accessors
        /// for the age bounds; dict_age_groupTableAdapter fills and saves it.
        /// </summary>
        public class dict_age_groupDataTable : KDictTable<dict_age_groupRow>
        {
            public dict_age_groupDataTable() : base("dict_age_group", b => new dict_age_groupRow(b),
                ("name", typeof(string)), ("age_from", typeof(int)), ("age_to", typeof(int))) { }

            /// <summary>
            /// NewRow gives a detached row that already holds its next negative id but no other
            /// values; it joins the table only through the Add helper.
            /// </summary>
            public dict_age_groupRow Newdict_age_groupRow() => (dict_age_groupRow)NewRow();
            /// <summary>
            /// Rows.Add marks the row Added, so the adapter's Update inserts it. Adding the same
            /// row twice throws ArgumentException.
            /// </summary>
            public void Adddict_age_groupRow(dict_age_groupRow row) => Rows.Add(row);
        }

        public class dict_age_groupRow : KDictRow
        {
            internal dict_age_groupRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Both bounds throw StrongTypingException when NULL.
            /// </summary>
            public int age_from { get => Get<int>(nameof(age_from)); set => this[nameof(age_from)] = value; }
            public int age_to { get => Get<int>(nameof(age_to)); set => this[nameof(age_to)] = value; }
        }

        #endregion

        #region Patient groups and specialities

        public class DictPatientGroupDataTable : KDictTable<DictPatientGroupRow>
        {
            /// <summary>
            /// Adds enabled and create_time. Dictionaries reads this table for the patient group
            /// filter and keeps only rows whose enabled value is true.
            /// </summary>
            public DictPatientGroupDataTable() : base("DictPatientGroup", b => new DictPatientGroupRow(b),
                ("name", typeof(string)), ("enabled", typeof(bool)), ("create_time", typeof(DateTime))) { }

            public DictPatientGroupRow NewDictPatientGroupRow() => (DictPatientGroupRow)NewRow();
            public void AddDictPatientGroupRow(DictPatientGroupRow row) => Rows.Add(row);
        }

        public class DictPatientGroupRow : KDictRow
        {
            internal DictPatientGroupRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Throws on NULL, which is why callers test IsNull("enabled") before reading it.
            /// </summary>
            public bool enabled { get => Get<bool>(nameof(enabled)); set => this[nameof(enabled)] = value; }
            public DateTime create_time { get => Get<DateTime>(nameof(create_time)); set => this[nameof(create_time)] = value; }
        }

        public class DictSpecialityDataTable : KDictTable<DictSpecialityRow>
        {
            /// <summary>
            /// Only id and name; DictSpecialityTableAdapter fills it from the dict_speciality
            /// table.
            /// </summary>
            public DictSpecialityDataTable() : base("DictSpeciality", b => new DictSpecialityRow(b), ("name", typeof(string))) { }

            public DictSpecialityRow NewDictSpecialityRow() => (DictSpecialityRow)NewRow();
            public void AddDictSpecialityRow(DictSpecialityRow row) => Rows.Add(row);
        }

        public class DictSpecialityRow : KDictRow
        {
            /// <summary>
            /// Only id and name, both inherited from KDictRow.
            /// </summary>
            internal DictSpecialityRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region Job titles, branches and teams

        public class dict_job_titleDataTable : KDictTable<dict_job_titleRow>
        {
            /// <summary>
            /// Built on KDictTable rather than UniversalTable so kind can sit between name and
            /// status. The row still inherits the status accessor from UniversalRow.
            /// </summary>
            public dict_job_titleDataTable() : base("dict_job_title", b => new dict_job_titleRow(b),
                ("name", typeof(string)), ("kind", typeof(int)), ("status", typeof(int))) { }

            public dict_job_titleRow Newdict_job_titleRow() => (dict_job_titleRow)NewRow();
            public void Adddict_job_titleRow(dict_job_titleRow row) => Rows.Add(row);
        }

        public class dict_job_titleRow : UniversalRow
        {
            internal dict_job_titleRow(DataRowBuilder builder) : base(builder) { }
            public int kind { get => Get<int>(nameof(kind)); set => this[nameof(kind)] = value; }
        }

        public class dict_branchDataTable : KDictTable<dict_branchRow>
        {
            /// <summary>
            /// The column order name, status, description, short_name matches
            /// dict_branchTableAdapter, which binds parameters by these names.
            /// </summary>
            public dict_branchDataTable() : base("dict_branch", b => new dict_branchRow(b),
                ("name", typeof(string)), ("status", typeof(int)), ("description", typeof(string)), ("short_name", typeof(string))) { }

            public dict_branchRow Newdict_branchRow() => (dict_branchRow)NewRow();
            public void Adddict_branchRow(dict_branchRow row) => Rows.Add(row);
        }

        public class dict_branchRow : UniversalRow
        {
            internal dict_branchRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Both text columns throw StrongTypingException when NULL, so callers that allow empty
            /// values must check IsNull first.
            /// </summary>
            public string description { get => Get<string>(nameof(description)); set => this[nameof(description)] = value; }
            public string short_name { get => Get<string>(nameof(short_name)); set => this[nameof(short_name)] = value; }
        }

        public class dict_employee_teamDataTable : KDictTable<dict_employee_teamRow>
        {
            /// <summary>
            /// Same shape as dict_branch, under the dict_employee_team table name.
            /// </summary>
            public dict_employee_teamDataTable() : base("dict_employee_team", b => new dict_employee_teamRow(b),
                ("name", typeof(string)), ("status", typeof(int)), ("description", typeof(string)), ("short_name", typeof(string))) { }

            public dict_employee_teamRow Newdict_employee_teamRow() => (dict_employee_teamRow)NewRow();
            public void Adddict_employee_teamRow(dict_employee_teamRow row) => Rows.Add(row);
        }

        public class dict_employee_teamRow : UniversalRow
        {
            internal dict_employee_teamRow(DataRowBuilder builder) : base(builder) { }
            public string description { get => Get<string>(nameof(description)); set => this[nameof(description)] = value; }
            public string short_name { get => Get<string>(nameof(short_name)); set => this[nameof(short_name)] = value; }
        }

        #endregion

        #region Specialists and their document types

        /// <summary>
        /// The id / name / status tables from here on pass only their table name and row factory to
        /// UniversalTable.
        /// </summary>
        public class dict_specialistsDataTable : UniversalTable<dict_specialistsRow>
        {
            public dict_specialistsDataTable() : base("dict_specialists", b => new dict_specialistsRow(b)) { }
            public dict_specialistsRow Newdict_specialistsRow() => (dict_specialistsRow)NewRow();
            public void Adddict_specialistsRow(dict_specialistsRow row) => Rows.Add(row);
        }

        /// <summary>
        /// Row class of dict_specialists: id, name and status all come from the base classes.
        /// </summary>
        public class dict_specialistsRow : UniversalRow { internal dict_specialistsRow(DataRowBuilder b) : base(b) { } }

        /// <summary>
        /// Typed handler for the row-change event of the document types table.
        /// </summary>
        public delegate void dict_specialists_document_typesRowChangeEventHandler(object sender, dict_specialists_document_typesRowChangeEvent e);

        /// <summary>
        /// Carries the changed row, already cast, and the DataRowAction, such as Add, Change or
        /// Commit.
        /// </summary>
        public class dict_specialists_document_typesRowChangeEvent : EventArgs
        {
            public dict_specialists_document_typesRowChangeEvent(dict_specialists_document_typesRow row, DataRowAction action)
            {
                Row = row;
                Action = action;
            }

            public dict_specialists_document_typesRow Row { get; }
            public DataRowAction Action { get; }
        }

        public class dict_specialists_document_typesDataTable : KDictTable<dict_specialists_document_typesRow>
        {
            /// <summary>
            /// Has ref_dict_specialists and document_code after id and no name column, so the
            /// inherited name accessor does not apply to its rows.
            /// </summary>
            public dict_specialists_document_typesDataTable() : base("dict_specialists_document_types", b => new dict_specialists_document_typesRow(b),
                ("ref_dict_specialists", typeof(int)), ("document_code", typeof(string))) { }

            /// <summary>
            /// Raised after every row change the table reports, once the base RowChanged handlers
            /// have run.
            /// </summary>
            public event dict_specialists_document_typesRowChangeEventHandler dict_specialists_document_typesRowChanged;

            public dict_specialists_document_typesRow Newdict_specialists_document_typesRow() => (dict_specialists_document_typesRow)NewRow();
            public void Adddict_specialists_document_typesRow(dict_specialists_document_typesRow row) => Rows.Add(row);

            /// <summary>
            /// Calls the base first, so plain RowChanged subscribers see the change before the
            /// typed ones. The cast holds because every row here comes from the factory.
            /// </summary>
            protected override void OnRowChanged(DataRowChangeEventArgs e)
            {
                base.OnRowChanged(e);
                dict_specialists_document_typesRowChanged?.Invoke(this, new dict_specialists_document_typesRowChangeEvent((dict_specialists_document_typesRow)e.Row, e.Action));
            }
        }

        public class dict_specialists_document_typesRow : KDictRow
        {
            internal dict_specialists_document_typesRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Int reference column; like the other getters, it throws on NULL.
            /// </summary>
            public int ref_dict_specialists { get => Get<int>(nameof(ref_dict_specialists)); set => this[nameof(ref_dict_specialists)] = value; }
            public string document_code { get => Get<string>(nameof(document_code)); set => this[nameof(document_code)] = value; }
        }

        #endregion

        #region The id / name / status dictionaries

        public class dict_document_statusDataTable : UniversalTable<dict_document_statusRow>
        {
            /// <summary>
            /// Each of these tables keeps the UniversalTable column order id, name, status,
            /// matching the adapters built on UniversalTableAdapter.
            /// </summary>
            public dict_document_statusDataTable() : base("dict_document_status", b => new dict_document_statusRow(b)) { }
            public dict_document_statusRow Newdict_document_statusRow() => (dict_document_statusRow)NewRow();
            public void Adddict_document_statusRow(dict_document_statusRow row) => Rows.Add(row);
        }

        public class dict_document_statusRow : UniversalRow { internal dict_document_statusRow(DataRowBuilder b) : base(b) { } }

        public class dict_employment_kindDataTable : UniversalTable<dict_employment_kindRow>
        {
            public dict_employment_kindDataTable() : base("dict_employment_kind", b => new dict_employment_kindRow(b)) { }
            public dict_employment_kindRow Newdict_employment_kindRow() => (dict_employment_kindRow)NewRow();
            public void Adddict_employment_kindRow(dict_employment_kindRow row) => Rows.Add(row);
        }

        public class dict_employment_kindRow : UniversalRow { internal dict_employment_kindRow(DataRowBuilder b) : base(b) { } }

        public class dict_employment_timeRow : UniversalRow { internal dict_employment_timeRow(DataRowBuilder b) : base(b) { } }

        public class dict_form_of_resocializationDataTable : UniversalTable<dict_form_of_resocializationRow>
        {
            public dict_form_of_resocializationDataTable() : base("dict_form_of_resocialization", b => new dict_form_of_resocializationRow(b)) { }
            public dict_form_of_resocializationRow Newdict_form_of_resocializationRow() => (dict_form_of_resocializationRow)NewRow();
            public void Adddict_form_of_resocializationRow(dict_form_of_resocializationRow row) => Rows.Add(row);
        }

        public class dict_form_of_resocializationRow : UniversalRow { internal dict_form_of_resocializationRow(DataRowBuilder b) : base(b) { } }

        public class dict_ipetDataTable : UniversalTable<dict_ipetRow>
        {
            public dict_ipetDataTable() : base("dict_ipet", b => new dict_ipetRow(b)) { }
            public dict_ipetRow Newdict_ipetRow() => (dict_ipetRow)NewRow();
            public void Adddict_ipetRow(dict_ipetRow row) => Rows.Add(row);
        }

        public class dict_ipetRow : UniversalRow { internal dict_ipetRow(DataRowBuilder b) : base(b) { } }

        public class dict_kind_of_diagnosisDataTable : UniversalTable<dict_kind_of_diagnosisRow>
        {
            public dict_kind_of_diagnosisDataTable() : base("dict_kind_of_diagnosis", b => new dict_kind_of_diagnosisRow(b)) { }
            public dict_kind_of_diagnosisRow Newdict_kind_of_diagnosisRow() => (dict_kind_of_diagnosisRow)NewRow();
            public void Adddict_kind_of_diagnosisRow(dict_kind_of_diagnosisRow row) => Rows.Add(row);
        }

        public class dict_kind_of_diagnosisRow : UniversalRow { internal dict_kind_of_diagnosisRow(DataRowBuilder b) : base(b) { } }

        public class dict_kind_of_eventDataTable : UniversalTable<dict_kind_of_eventRow>
        {
            public dict_kind_of_eventDataTable() : base("dict_kind_of_event", b => new dict_kind_of_eventRow(b)) { }
            public dict_kind_of_eventRow Newdict_kind_of_eventRow() => (dict_kind_of_eventRow)NewRow();
            public void Adddict_kind_of_eventRow(dict_kind_of_eventRow row) => Rows.Add(row);
        }

        public class dict_kind_of_eventRow : UniversalRow { internal dict_kind_of_eventRow(DataRowBuilder b) : base(b) { } }

        public class dict_kind_of_event_wwrdDataTable : UniversalTable<dict_kind_of_event_wwrdRow>
        {
            public dict_kind_of_event_wwrdDataTable() : base("dict_kind_of_event_wwrd", b => new dict_kind_of_event_wwrdRow(b)) { }
            public dict_kind_of_event_wwrdRow Newdict_kind_of_event_wwrdRow() => (dict_kind_of_event_wwrdRow)NewRow();
            public void Adddict_kind_of_event_wwrdRow(dict_kind_of_event_wwrdRow row) => Rows.Add(row);
        }

        public class dict_kind_of_event_wwrdRow : UniversalRow { internal dict_kind_of_event_wwrdRow(DataRowBuilder b) : base(b) { } }

        public class dict_kind_of_therapyDataTable : UniversalTable<dict_kind_of_therapyRow>
        {
            public dict_kind_of_therapyDataTable() : base("dict_kind_of_therapy", b => new dict_kind_of_therapyRow(b)) { }
            public dict_kind_of_therapyRow Newdict_kind_of_therapyRow() => (dict_kind_of_therapyRow)NewRow();
            public void Adddict_kind_of_therapyRow(dict_kind_of_therapyRow row) => Rows.Add(row);
        }

        public class dict_kind_of_therapyRow : UniversalRow { internal dict_kind_of_therapyRow(DataRowBuilder b) : base(b) { } }

        public class dict_method_and_toolDataTable : UniversalTable<dict_method_and_toolRow>
        {
            public dict_method_and_toolDataTable() : base("dict_method_and_tool", b => new dict_method_and_toolRow(b)) { }
            public dict_method_and_toolRow Newdict_method_and_toolRow() => (dict_method_and_toolRow)NewRow();
            public void Adddict_method_and_toolRow(dict_method_and_toolRow row) => Rows.Add(row);
        }

        public class dict_method_and_toolRow : UniversalRow { internal dict_method_and_toolRow(DataRowBuilder b) : base(b) { } }

        public class dict_roomDataTable : UniversalTable<dict_roomRow>
        {
            public dict_roomDataTable() : base("dict_room", b => new dict_roomRow(b)) { }
            public dict_roomRow Newdict_roomRow() => (dict_roomRow)NewRow();
            public void Adddict_roomRow(dict_roomRow row) => Rows.Add(row);
        }

        public class dict_roomRow : UniversalRow { internal dict_roomRow(DataRowBuilder b) : base(b) { } }

        public class dict_serviceDataTable : KDictTable<dict_serviceRow>
        {
            /// <summary>
            /// Listed by hand because ref_type_of_service follows status; the row still gets name
            /// and status from UniversalRow.
            /// </summary>
            public dict_serviceDataTable() : base("dict_service", b => new dict_serviceRow(b),
                ("name", typeof(string)), ("status", typeof(int)), ("ref_type_of_service", typeof(int))) { }
            public dict_serviceRow Newdict_serviceRow() => (dict_serviceRow)NewRow();
            public void Adddict_serviceRow(dict_serviceRow row) => Rows.Add(row);
        }

        public class dict_serviceRow : UniversalRow
        {
            internal dict_serviceRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Int column, mapped as SqlDbType.Int by dict_serviceTableAdapter; reading NULL
            /// throws.
            /// </summary>
            public int ref_type_of_service { get => Get<int>(nameof(ref_type_of_service)); set => this[nameof(ref_type_of_service)] = value; }
        }

        public class dict_therapy_statusDataTable : UniversalTable<dict_therapy_statusRow>
        {
            public dict_therapy_statusDataTable() : base("dict_therapy_status", b => new dict_therapy_statusRow(b)) { }
            public dict_therapy_statusRow Newdict_therapy_statusRow() => (dict_therapy_statusRow)NewRow();
            public void Adddict_therapy_statusRow(dict_therapy_statusRow row) => Rows.Add(row);
        }

        public class dict_therapy_statusRow : UniversalRow { internal dict_therapy_statusRow(DataRowBuilder b) : base(b) { } }

        public class dict_type_of_disabilityDataTable : UniversalTable<dict_type_of_disabilityRow>
        {
            public dict_type_of_disabilityDataTable() : base("dict_type_of_disability", b => new dict_type_of_disabilityRow(b)) { }
            public dict_type_of_disabilityRow Newdict_type_of_disabilityRow() => (dict_type_of_disabilityRow)NewRow();
            public void Adddict_type_of_disabilityRow(dict_type_of_disabilityRow row) => Rows.Add(row);
        }

        public class dict_type_of_disabilityRow : UniversalRow { internal dict_type_of_disabilityRow(DataRowBuilder b) : base(b) { } }

        public class dict_type_of_disorderDataTable : UniversalTable<dict_type_of_disorderRow>
        {
            public dict_type_of_disorderDataTable() : base("dict_type_of_disorder", b => new dict_type_of_disorderRow(b)) { }
            public dict_type_of_disorderRow Newdict_type_of_disorderRow() => (dict_type_of_disorderRow)NewRow();
            public void Adddict_type_of_disorderRow(dict_type_of_disorderRow row) => Rows.Add(row);
        }

        public class dict_type_of_disorderRow : UniversalRow { internal dict_type_of_disorderRow(DataRowBuilder b) : base(b) { } }

        public class dict_type_of_establishmentsDataTable : UniversalTable<dict_type_of_establishmentsRow>
        {
            public dict_type_of_establishmentsDataTable() : base("dict_type_of_establishments", b => new dict_type_of_establishmentsRow(b)) { }
            public dict_type_of_establishmentsRow Newdict_type_of_establishmentsRow() => (dict_type_of_establishmentsRow)NewRow();
            public void Adddict_type_of_establishmentsRow(dict_type_of_establishmentsRow row) => Rows.Add(row);
        }

        public class dict_type_of_establishmentsRow : UniversalRow { internal dict_type_of_establishmentsRow(DataRowBuilder b) : base(b) { } }

        public class dict_type_of_family_supportDataTable : UniversalTable<dict_type_of_family_supportRow>
        {
            public dict_type_of_family_supportDataTable() : base("dict_type_of_family_support", b => new dict_type_of_family_supportRow(b)) { }
            public dict_type_of_family_supportRow Newdict_type_of_family_supportRow() => (dict_type_of_family_supportRow)NewRow();
            public void Adddict_type_of_family_supportRow(dict_type_of_family_supportRow row) => Rows.Add(row);
        }

        public class dict_type_of_family_supportRow : UniversalRow { internal dict_type_of_family_supportRow(DataRowBuilder b) : base(b) { } }

        /// <summary>
        /// Table for dict_type_of_service; like each UniversalTable, its rows carry only id, name
        /// and status.
        /// </summary>
        public class dict_type_of_serviceDataTable : UniversalTable<dict_type_of_serviceRow>
        {
            public dict_type_of_serviceDataTable() : base("dict_type_of_service", b => new dict_type_of_serviceRow(b)) { }
            public dict_type_of_serviceRow Newdict_type_of_serviceRow() => (dict_type_of_serviceRow)NewRow();
            public void Adddict_type_of_serviceRow(dict_type_of_serviceRow row) => Rows.Add(row);
        }

        public class dict_type_of_serviceRow : UniversalRow { internal dict_type_of_serviceRow(DataRowBuilder b) : base(b) { } }

        #endregion
    }
}
