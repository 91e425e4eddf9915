using System.Data.SqlClient;
using BridaZa.Database.Connection;
using BridaZa.Properties.Config;

namespace BridaZa.bridazaDataSetTableAdapters
{
    /// <summary>
    /// Reads the KORP therapy-plan dictionary table slownik_korp_pt. Without a connection of its
    /// own it opens one from the connection settings of the running program.
    /// </summary>
    public class slownik_korp_ptTableAdapter
    {
        public SqlConnection Connection { get; set; }

        public bool ClearBeforeFill { get; set; } = true;

        public int Fill(bridazaDataSet.slownik_korp_ptDataTable dataTable)
        {
            if (Connection == null)
                Connection = new SqlConnection(GlobalConfig.Current.ConnectionStringFactory.GetConnectionString(ConnectionStringType.Normal));
            if (ClearBeforeFill)
                dataTable.Clear();
            using (var adapter = new SqlDataAdapter(new SqlCommand("SELECT * FROM [slownik_korp_pt]", Connection)))
                return adapter.Fill(dataTable);
        }
    }
}
