using System.Data.SqlClient;

namespace BridaZa.Database.PatientsTableAdapters
{
    /// <summary>
    /// Queries on the table pacjenci, run on the connection and transaction it is given.
    /// </summary>
    public partial class pacjenciTableAdapter
    {
        public SqlConnection Connection { get; set; }
        public SqlTransaction Transaction { get; set; }

        /// <summary>
        /// Marks the patient deleted (hidden) or restores it, keeping the reason given.
        /// </summary>
        public int DeletePatient(bool? hidden, string przyczynaUsuniecia, int id)
        {
            using (var command = new SqlCommand("UPDATE pacjenci SET hidden = @hidden, przyczynaUsuniecia = @przyczynaUsuniecia WHERE id = @id", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@hidden", (object)hidden ?? System.DBNull.Value);
                command.Parameters.AddWithValue("@przyczynaUsuniecia", (object)przyczynaUsuniecia ?? System.DBNull.Value);
                command.Parameters.AddWithValue("@id", id);
                return command.ExecuteNonQuery();
            }
        }
    }
}
