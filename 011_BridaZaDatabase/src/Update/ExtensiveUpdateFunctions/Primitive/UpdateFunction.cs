/*
 * Base class for database update steps. It holds a progress-bar view model and connection
 * parameters, and gives subclasses helpers to read a query into a DataTable, write a DataTable's
 * changes back, read a table's largest id and set the progress title. Every command runs on the
 * connection and transaction from ConnectionParameters, so one step's reads and writes share that
 * transaction. Subclasses override Update, which does nothing here. The usual order is
 * LoadDataFromDB, then editing rows, then SaveDataToDB, because saving needs the TableName that
 * loading sets.
 */
using DalbeBex.Controls.ProgressBar;
using BridaZa.Stuff.Providers.Database;
using System.Data;
using System.Data.SqlClient;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions.Primitive
{
    public class UpdateFunction: IDatabaseUpdateFunction
    {
        protected readonly ProgressBarModelView ProgressBarModelView;
        public IConnectionParameters ConnectionParameters { get; private set; }

        public UpdateFunction(ProgressBarModelView progressBarModelView, IConnectionParameters connectionProvider)
        {
            ProgressBarModelView = progressBarModelView;
            ConnectionParameters = connectionProvider;
        }

        /// <summary>Pobiera dane z DB</summary>
        /// <returns><see cref="System.Data.DataTable">Tabela z danymi</see> </returns>       
        public DataTable LoadDataFromDB(string sqlQuery)
        {
            DataTable _DataTable = new DataTable();
            // The table name is the first space-separated word after the first " FROM ", so
            // "SELECT * FROM dict_employee_team" gives "dict_employee_team". Without " FROM ",
            // IndexOf returns -1 and the text from index 5 is used instead.
            string[] _tblName = sqlQuery.Substring(sqlQuery.IndexOf(" FROM ", System.StringComparison.OrdinalIgnoreCase) + 6).Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            using (SqlCommand _sqlCmd = new SqlCommand(sqlQuery, ConnectionParameters.Connection, ConnectionParameters.Transaction))
            {
                using (SqlDataReader _sqlReader = _sqlCmd.ExecuteReader())
                {
                    _DataTable.Load(_sqlReader);
                }
            }

            // The name is set after loading because SaveDataToDB refuses a table without one and
            // builds its SQL from it.
            _DataTable.TableName = _tblName[0];

            return _DataTable;
        }

        /// <summary>Zapisuje dane do DB</summary>
        /// <param name="dataTable"><see cref="DataTable"></see>Tabela z zasilonymi danymi do zapisania.</param>
        /// <param name="pKeyName">Wiersz, którego wartość odcztać w celu aktualizacji tabeli.</param>
        public void SaveDataToDB(DataTable dataTable, string pKeyName = "id")
        {
            if (string.IsNullOrWhiteSpace(dataTable.TableName)) throw new System.Exception("Brak nazwy tabeli. Zapis niemożliwy.");
            SqlDataAdapter da = new SqlDataAdapter();
            // TOP 0 fetches only the schema, which SqlCommandBuilder needs to derive the insert,
            // update and delete commands. The brackets quote the column names.
            da.SelectCommand = new SqlCommand("select Top 0 * FROM " + dataTable.TableName, ConnectionParameters.Connection, ConnectionParameters.Transaction);
            SqlCommandBuilder cb = new SqlCommandBuilder(da) { QuotePrefix = "[", QuoteSuffix = "]" };
            da.TableMappings.Add("Table", dataTable.TableName);
            da.UpdateCommand = cb.GetUpdateCommand();
            da.InsertCommand = cb.GetInsertCommand();
            da.DeleteCommand = cb.GetDeleteCommand();
            if (!string.IsNullOrEmpty(pKeyName))
            {
                // When a key column is given, each insert also selects the new row by
                // SCOPE_IDENTITY. The first returned record is copied back into the DataRow, so a
                // generated id shows up in the in-memory table.
                da.InsertCommand.CommandText += "; " + "SELECT * From " + dataTable.TableName + " where " + "[" + pKeyName + "]" + "=SCOPE_IDENTITY()";
                SqlParameter param = new SqlParameter("@Identity", SqlDbType.BigInt, 0, pKeyName);
                param.Direction = ParameterDirection.Output;
                da.InsertCommand.Parameters.Add(param);
            }
            da.InsertCommand.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
            // Update sends each row by its RowState: Added rows are inserted, Modified rows
            // updated and Deleted rows deleted. Unchanged rows are not sent.
            SqlDataAdapter saveDA = new SqlDataAdapter
            {
                DeleteCommand = da.DeleteCommand,
                InsertCommand = da.InsertCommand,
                UpdateCommand = da.UpdateCommand
            };
            saveDA.Update(dataTable);
        }

        public int GetMaxIdValue(string tableName)
        {
            // MAX over an empty table returns NULL, so the method gives 0 in that case. Otherwise
            // the result is cast to int, which requires an int id column.
            using var getMax = new SqlCommand("SELECT MAX(id) FROM " + tableName, ConnectionParameters.Connection, ConnectionParameters.Transaction);
            if (getMax.ExecuteScalar() is System.DBNull) return 0;
            return (int)getMax.ExecuteScalar();
        }

        public void SetUpdateTitle(string title)
        {
            ProgressBarModelView.ActionName = title;
        }

        public virtual void Update()
        {

        }
    }
}
