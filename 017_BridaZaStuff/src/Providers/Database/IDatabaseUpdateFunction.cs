/*
 * Carries connection parameters for a database update. It loads query results into a DataTable,
 * saves a DataTable back with a pKey string, reads a table's maximum id, sets a title and runs the
 * update.
 */
using System.Data;

namespace BridaZa.Stuff.Providers.Database
{
    public interface IDatabaseUpdateFunction
    {
        IConnectionParameters ConnectionParameters { get; }

        DataTable LoadDataFromDB(string sqlQuery);
        void SaveDataToDB(DataTable dataTable, string pKey);
        int GetMaxIdValue(string tableName);
        void SetUpdateTitle(string title);
        void Update();
    }
}
