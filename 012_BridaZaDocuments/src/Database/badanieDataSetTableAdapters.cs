/*
 * Gives each table of badanieDataSet an adapter over one SQL Server table whose name is fixed by
 * the subclass's constructor. Every fill builds a SELECT, usually on one key column, runs it on
 * the shared Connection and Transaction, and loads the result into the typed table, clearing it
 * first by default. Updates let a command builder derive the update and delete commands from the
 * table's columns and key. The insert command also reads the new row back, so added rows receive
 * their database ids. Connection must be set before any fill, update or scalar call.
 */
using System.Data;
using System.Data.SqlClient;

namespace BridaZa.Documents.badanieDataSetTableAdapters
{
    /// <summary>
    /// Reads and writes one table of <see cref="badanieDataSet"/> on SQL Server. Fills select the
    /// rows by one key column given as a parameter; Update writes the added, changed and deleted
    /// rows, and an added row takes the id the database gave it.
    /// </summary>
    public abstract class BadanieTableAdapter<TTable> where TTable : DataTable
    {
        /// <summary>
        /// Inserted into every generated SELECT and into the insert's read-back. It is bracketed,
        /// not passed as a parameter.
        /// </summary>
        private readonly string _tableName;

        protected BadanieTableAdapter(string tableName)
        {
            _tableName = tableName;
            // By default a fill replaces the table's rows; setting this to false makes fills
            // append to what is already loaded.
            ClearBeforeFill = true;
        }

        /// <summary>
        /// Passed to every command of this adapter. SqlDataAdapter opens a closed connection for a
        /// fill and closes it again afterwards.
        /// </summary>
        public SqlConnection Connection { get; set; }
        /// <summary>
        /// When set, it must belong to Connection, since each command is created with both.
        /// </summary>
        public SqlTransaction Transaction { get; set; }
        public bool ClearBeforeFill { get; set; }

        /// <summary>
        /// Fills with the rows of the given SELECT, which takes its value as @value.
        /// </summary>
        protected int FillWhere(TTable dataTable, string select, object value)
        {
            // The clear runs before the query, so a failing query leaves the table empty rather
            // than holding its old rows.
            if (ClearBeforeFill)
                dataTable.Clear();
            using (var command = new SqlCommand(select, Connection, Transaction))
            {
                // AddWithValue takes the SQL type from the .NET type of the value, e.g. an int key
                // becomes an int parameter.
                command.Parameters.AddWithValue("@value", value);
                // MissingSchemaAction.Add adds result columns the table lacks instead of dropping
                // them; the return value is the number of rows loaded.
                using (var adapter = new SqlDataAdapter(command) { MissingSchemaAction = MissingSchemaAction.Add })
                    return adapter.Fill(dataTable);
            }
        }

        protected int FillByColumn(TTable dataTable, string column, object value)
        {
            // Only the value is a parameter; the column name is put into the text. For example
            // FillByColumn(t, "id_badania", 12) runs SELECT * FROM [karta_main] WHERE [id_badania]
            // = @value with @value = 12.
            return FillWhere(dataTable, $"SELECT * FROM [{_tableName}] WHERE [{column}] = @value", value);
        }

        public virtual int FillById(TTable dataTable, int id) => FillByColumn(dataTable, "id", id);

        /// <summary>
        /// Rows are written by their RowState: added ones are inserted, modified ones updated,
        /// deleted ones deleted, and unchanged ones skipped.
        /// </summary>
        public virtual int Update(TTable dataTable) => Update(adapter => adapter.Update(dataTable));

        /// <summary>
        /// Writes the given rows only (e.g. the added and changed ones).
        /// </summary>
        public int Update(DataRow[] dataRows) => dataRows.Length == 0 ? 0 : Update(adapter => adapter.Update(dataRows));

        /// <summary>
        /// Builds a throwaway adapter for one write. The SELECT gives SqlCommandBuilder the table's
        /// columns and key. Without a primary key the builder cannot make the update and delete
        /// commands and throws.
        /// </summary>
        private int Update(System.Func<SqlDataAdapter, int> update)
        {
            using (var adapter = new SqlDataAdapter(new SqlCommand($"SELECT * FROM [{_tableName}]", Connection, Transaction)))
            using (var builder = new SqlCommandBuilder(adapter))
            {
                // The true argument names the parameters after the columns instead of numbering
                // them.
                adapter.UpdateCommand = builder.GetUpdateCommand(true);
                adapter.DeleteCommand = builder.GetDeleteCommand(true);
                // The clone is a separate command, so the appended text and row source change only
                // the copy the adapter uses.
                var insert = builder.GetInsertCommand(true).Clone();
                // Runs in the same batch as the INSERT, so SCOPE_IDENTITY() is the id this insert
                // created. This assumes an identity column named id.
                insert.CommandText += $"; SELECT * FROM [{_tableName}] WHERE [id] = SCOPE_IDENTITY()";
                // The first returned record is copied into the added row, so a row held with id -1
                // ends up with, say, id 57 and any values the database filled in.
                insert.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
                adapter.InsertCommand = insert;
                // The using blocks dispose the adapter and builder right after the write, so
                // nothing built here is reused between calls.
                return update(adapter);
            }
        }

        /// <summary>
        /// Writes every pending change of the row's whole table, not just this row. A row of
        /// another table type fails the cast.
        /// </summary>
        public int Update(DataRow dataRow) => Update((TTable)dataRow.Table);
    }

    public class badaniaTableAdapter : BadanieTableAdapter<badanieDataSet.badaniaDataTable>
    {
        public badaniaTableAdapter() : base("badania") { }

        /// <summary>
        /// Same as FillById: a study is found by its own id.
        /// </summary>
        public int FillByIdBadania(badanieDataSet.badaniaDataTable dataTable, int idBadania) => FillById(dataTable, idBadania);

        /// <summary>
        /// The documents made from the given study (its therapy programmes and forms).
        /// </summary>
        public int FillDataByBadanieParent(badanieDataSet.badaniaDataTable dataTable, int idBadanieParent) => FillByColumn(dataTable, "id_BadanieParent", idBadanieParent);

        /// <summary>
        /// Same query as FillDataByBadanieParent under a second name.
        /// </summary>
        public int FillByIdBadanieParent(badanieDataSet.badaniaDataTable dataTable, int idBadanieParent) => FillDataByBadanieParent(dataTable, idBadanieParent);

        /// <summary>
        /// The patient's studies of the type that are still in progress.
        /// </summary>
        public int FillByIdPatientStudyIsWToku(badanieDataSet.badaniaDataTable dataTable, int idPatient, string typBadania)
        {
            // Follows the same clear-then-fill rule as FillWhere, with three parameters instead of
            // one.
            if (ClearBeforeFill)
                dataTable.Clear();
            using (var command = new SqlCommand("SELECT * FROM [badania] WHERE [id_pacjenta] = @idPatient AND [typ_badania] = @typ AND [status] = @status", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@idPatient", idPatient);
                command.Parameters.AddWithValue("@typ", typBadania);
                // Only studies whose status equals General.BadanieViewModel.StatusWToku are
                // returned.
                command.Parameters.AddWithValue("@status", General.BadanieViewModel.StatusWToku);
                using (var adapter = new SqlDataAdapter(command) { MissingSchemaAction = MissingSchemaAction.Add })
                    return adapter.Fill(dataTable);
            }
        }

        /// <summary>
        /// The type code of a stored study, or null.
        /// </summary>
        public object GetTypBadania(int idBadania)
        {
            using (var command = new SqlCommand("SELECT [typ_badania] FROM [badania] WHERE [id] = @id", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@id", idBadania);
                // ExecuteScalar yields null when no study has this id, and DBNull.Value when the
                // study exists but its typ_badania is NULL.
                return command.ExecuteScalar();
            }
        }
    }

    public class pacjenciTableAdapter : BadanieTableAdapter<badanieDataSet.pacjenciDataTable>
    {
        public pacjenciTableAdapter() : base("pacjenci") { }

        /// <summary>
        /// A fresh table on each call; if no patient has this id it comes back empty.
        /// </summary>
        public badanieDataSet.pacjenciDataTable GetDataById(int id)
        {
            var table = new badanieDataSet.pacjenciDataTable();
            FillById(table, id);
            return table;
        }

        /// <summary>
        /// Adds a patient with the data of a study's patient card (not deleted, no study numbered
        /// yet); returns the id the database gave it.
        /// </summary>
        public int Insert(object imie, object nazwisko, object pesel, object dataUrodzenia, byte sex)
        {
            // The flags hidden, last_study_nr and status start at 0 and created_date takes the
            // server's UTC time. SCOPE_IDENTITY() is cast to int so the result can be unboxed with
            // (int). A missing value must be passed as DBNull.Value, because a parameter whose
            // value is null counts as not supplied.
            using (var command = new SqlCommand("INSERT INTO [pacjenci] ([imie], [nazwisko], [pesel], [data_urodzenia], [Sex], [hidden], [last_study_nr], [status], [created_date]) " +
                "VALUES (@imie, @nazwisko, @pesel, @dataUrodzenia, @sex, 0, 0, 0, GETUTCDATE()); SELECT CAST(SCOPE_IDENTITY() AS int)", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@imie", imie);
                command.Parameters.AddWithValue("@nazwisko", nazwisko);
                command.Parameters.AddWithValue("@pesel", pesel);
                command.Parameters.AddWithValue("@dataUrodzenia", dataUrodzenia);
                command.Parameters.AddWithValue("@sex", sex);
                return (int)command.ExecuteScalar();
            }
        }
    }

    public class karta_mainTableAdapter : BadanieTableAdapter<badanieDataSet.karta_mainDataTable>
    {
        public karta_mainTableAdapter() : base("karta_main") { }

        public int FillByIdBadania(badanieDataSet.karta_mainDataTable dataTable, int idBadania) => FillByColumn(dataTable, "id_badania", idBadania);
    }

    public class daty_badanTableAdapter : BadanieTableAdapter<badanieDataSet.daty_badanDataTable>
    {
        public daty_badanTableAdapter() : base("daty_badan") { }

        /// <summary>
        /// Matches rows on the id_kartyMain column.
        /// </summary>
        public int FillByIdKartyMain(badanieDataSet.daty_badanDataTable dataTable, int idKartyMain) => FillByColumn(dataTable, "id_kartyMain", idKartyMain);
    }

    public class zespol_osobTableAdapter : BadanieTableAdapter<badanieDataSet.zespol_osobDataTable>
    {
        public zespol_osobTableAdapter() : base("zespol_osob") { }

        public int FillByIdBadania(badanieDataSet.zespol_osobDataTable dataTable, int idBadania) => FillByColumn(dataTable, "id_badania", idBadania);

        /// <summary>
        /// Rows of one card that also have the given funkcja, for example only one role's members
        /// of a card's team.
        /// </summary>
        public int FillByIdKartyAndFunkcja(badanieDataSet.zespol_osobDataTable dataTable, int idKarty, string funkcja)
        {
            if (ClearBeforeFill)
                dataTable.Clear();
            using (var command = new SqlCommand("SELECT * FROM [zespol_osob] WHERE [id_karty] = @idKarty AND [funkcja] = @funkcja", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@idKarty", idKarty);
                command.Parameters.AddWithValue("@funkcja", funkcja);
                using (var adapter = new SqlDataAdapter(command) { MissingSchemaAction = MissingSchemaAction.Add })
                    return adapter.Fill(dataTable);
            }
        }
    }

    public class karta_extensionTableAdapter : BadanieTableAdapter<badanieDataSet.karta_extensionDataTable>
    {
        public karta_extensionTableAdapter() : base("karta_extension") { }

        public int FillByIdKarty(badanieDataSet.karta_extensionDataTable dataTable, int idKarty) => FillByColumn(dataTable, "Id_karty", idKarty);

        public int FillByIdBadania(badanieDataSet.karta_extensionDataTable dataTable, int idBadania)
        {
            // Joins each extension row to its card and keeps those whose card belongs to the
            // study. Its columns are only e.*, so the result fits the extension table.
            return FillWhere(dataTable, "SELECT e.* FROM [karta_extension] e JOIN [karta_main] k ON k.[id] = e.[Id_karty] WHERE k.[id_badania] = @value", idBadania);
        }
    }

    public class karta_koze_owTableAdapter : BadanieTableAdapter<badanieDataSet.karta_koze_owDataTable>
    {
        public karta_koze_owTableAdapter() : base("karta_koze_ow") { }

        /// <summary>
        /// Despite the method's name, the key column is id_kartyMain.
        /// </summary>
        public int FillByIdKarty(badanieDataSet.karta_koze_owDataTable dataTable, int idKartyMain) => FillByColumn(dataTable, "id_kartyMain", idKartyMain);
    }

    public class karta_koze_osTableAdapter : BadanieTableAdapter<badanieDataSet.karta_koze_osDataTable>
    {
        public karta_koze_osTableAdapter() : base("karta_koze_os") { }

        public int FillByIdBadania(badanieDataSet.karta_koze_osDataTable dataTable, int idBadania)
        {
            // Same join pattern as the extension fill, through id_kartyMain.
            return FillWhere(dataTable, "SELECT os.* FROM [karta_koze_os] os JOIN [karta_main] k ON k.[id] = os.[id_kartyMain] WHERE k.[id_badania] = @value", idBadania);
        }
    }

    public class karta_koze_pTableAdapter : BadanieTableAdapter<badanieDataSet.karta_koze_pDataTable>
    {
        public karta_koze_pTableAdapter() : base("karta_koze_p") { }

        public int FillByIdKarty(badanieDataSet.karta_koze_pDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);
    }

    public class karta_korp_pTableAdapter : BadanieTableAdapter<badanieDataSet.karta_korp_pDataTable>
    {
        public karta_korp_pTableAdapter() : base("karta_korp_p") { }

        public int FillByIdKarty(badanieDataSet.karta_korp_pDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);
    }

    public class karta_orzeczenia_opinieTableAdapter : BadanieTableAdapter<badanieDataSet.karta_orzeczenia_opinieDataTable>
    {
        public karta_orzeczenia_opinieTableAdapter() : base("karta_orzeczenia_opinie") { }

        public int FillByIdKarty(badanieDataSet.karta_orzeczenia_opinieDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);
    }

    public class karta_kosf_aTableAdapter : BadanieTableAdapter<badanieDataSet.karta_kosf_aDataTable>
    {
        public karta_kosf_aTableAdapter() : base("karta_kosf_a") { }

        public int FillByIdKarty(badanieDataSet.karta_kosf_aDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);
    }

    public class karta_korp_wTableAdapter : BadanieTableAdapter<badanieDataSet.karta_korp_wDataTable>
    {
        public karta_korp_wTableAdapter() : base("karta_korp_w") { }

        public int FillByIdKarty(badanieDataSet.karta_korp_wDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);

        /// <summary>
        /// The patient's latest interview of another study than the given one.
        /// </summary>
        public int FillLastByIdPatient(badanieDataSet.karta_korp_wDataTable dataTable, int idPatient, int idBadania)
        {
            if (ClearBeforeFill)
                dataTable.Clear();
            // The joins go from interview to card to study, so only interviews of the patient's
            // other studies qualify. They are ordered by edit time, falling back to creation time,
            // and then by highest id. An interview created earlier but edited later beats one
            // created later and never edited. TOP 1 gives at most one row, and none if the patient
            // has no other interview.
            using (var command = new SqlCommand("SELECT TOP 1 w.* FROM [karta_korp_w] w JOIN [karta_main] k ON k.[id] = w.[id_karty] JOIN [badania] b ON b.[id] = k.[id_badania] " +
                "WHERE b.[id_pacjenta] = @idPatient AND b.[id] <> @idBadania ORDER BY COALESCE(w.[date_edit], w.[date_create]) DESC, w.[id] DESC", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@idPatient", idPatient);
                command.Parameters.AddWithValue("@idBadania", idBadania);
                using (var adapter = new SqlDataAdapter(command) { MissingSchemaAction = MissingSchemaAction.Add })
                    return adapter.Fill(dataTable);
            }
        }
    }

    public class karta_plan_terapii_schematTableAdapter : BadanieTableAdapter<badanieDataSet.karta_plan_terapii_schematDataTable>
    {
        public karta_plan_terapii_schematTableAdapter() : base("karta_plan_terapii_schemat") { }

        /// <summary>
        /// Matches on Id_kartyMain, like the therapy plan table below.
        /// </summary>
        public int FillByIdKartaMain(badanieDataSet.karta_plan_terapii_schematDataTable dataTable, int idKartaMain) => FillByColumn(dataTable, "Id_kartyMain", idKartaMain);
    }

    public class karta_plan_terapiiTableAdapter : BadanieTableAdapter<badanieDataSet.karta_plan_terapiiDataTable>
    {
        public karta_plan_terapiiTableAdapter() : base("karta_plan_terapii") { }

        public int FillByIdKartaMain(badanieDataSet.karta_plan_terapiiDataTable dataTable, int idKartaMain) => FillByColumn(dataTable, "Id_kartyMain", idKartaMain);
    }

    public class karta_acTableAdapter : BadanieTableAdapter<badanieDataSet.karta_acDataTable>
    {
        public karta_acTableAdapter() : base("karta_ac") { }

        public int FillByIdKarty(badanieDataSet.karta_acDataTable dataTable, int idKarty) => FillByColumn(dataTable, "Id_karty", idKarty);

        public int FillByIdBadania(badanieDataSet.karta_acDataTable dataTable, int idBadania)
        {
            // All card rows of the study, through karta_main as in the extension adapter.
            return FillWhere(dataTable, "SELECT a.* FROM [karta_ac] a JOIN [karta_main] k ON k.[id] = a.[Id_karty] WHERE k.[id_badania] = @value", idBadania);
        }
    }

    public class karta_korp_pre_a_gTableAdapter : BadanieTableAdapter<badanieDataSet.karta_korp_pre_a_gDataTable>
    {
        public karta_korp_pre_a_gTableAdapter() : base("karta_korp_pre_a_g") { }

        public int FillByIdKarty(badanieDataSet.karta_korp_pre_a_gDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);
    }

    public class karta_korp_pdTableAdapter : BadanieTableAdapter<badanieDataSet.karta_korp_pdDataTable>
    {
        public karta_korp_pdTableAdapter() : base("karta_korp_pd") { }

        public int FillByIdKarty(badanieDataSet.karta_korp_pdDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);
    }

    public class karta_korp_oTableAdapter : BadanieTableAdapter<badanieDataSet.karta_korp_oDataTable>
    {
        public karta_korp_oTableAdapter() : base("karta_korp_o") { }

        /// <summary>
        /// Like the other single-card adapters, this filters on id_karty through FillByColumn.
        /// </summary>
        public int FillByIdKarty(badanieDataSet.karta_korp_oDataTable dataTable, int idKarty) => FillByColumn(dataTable, "id_karty", idKarty);
    }
}
