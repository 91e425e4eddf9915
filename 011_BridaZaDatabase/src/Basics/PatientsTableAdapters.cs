/*
 * Table adapters for the patient data set, each built on the shared BadanieTableAdapter by table
 * name: one for the patients table, one for the contacts that a patient's extension row refers to,
 * and one for the extension rows themselves. The two patient commands are parameterized SQL run on
 * the adapter's Connection and Transaction. They therefore take part in whatever transaction the
 * caller has set on the adapter.
 */
using BridaZa.Documents.badanieDataSetTableAdapters;
using System.Data.SqlClient;

namespace BridaZa.Database.PatientsTableAdapters
{
    /// <summary>
    /// Reads and writes the patients table of <see cref="Patients"/>.
    /// </summary>
    public class pacjenciTableAdapter : BadanieTableAdapter<Patients.pacjenciDataTable>
    {
        public pacjenciTableAdapter() : base("pacjenci") { }

        /// <summary>
        /// Hides the patient (or shows it again) with the reason given; the row stays.
        /// </summary>
        public int DeletePatient(bool? hidden, string reason, long id)
        {
            // A null hidden or reason is sent as DBNull, so the column is set to NULL. The return
            // value is the count of rows matched, which is 0 when no patient has the id.
            using (var command = new SqlCommand("UPDATE [pacjenci] SET [hidden] = @hidden, [przyczynaUsuniecia] = @reason WHERE [id] = @id", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@hidden", (object)hidden ?? System.DBNull.Value);
                command.Parameters.AddWithValue("@reason", (object)reason ?? System.DBNull.Value);
                command.Parameters.AddWithValue("@id", id);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// How many patients have this first name, last name and PESEL.
        /// </summary>
        public object GetCountIdenticalPatientByNameAndPesel(string firstname, string lastname, string pesel)
        {
            // Null arguments become DBNull, and under SQL Server's default null comparison NULL =
            // NULL is not true, so a null argument gives a count of 0 instead of matching patients
            // whose column is empty.
            using (var command = new SqlCommand("SELECT COUNT(*) FROM [pacjenci] WHERE [imie] = @imie AND [nazwisko] = @nazwisko AND [pesel] = @pesel", Connection, Transaction))
            {
                command.Parameters.AddWithValue("@imie", (object)firstname ?? System.DBNull.Value);
                command.Parameters.AddWithValue("@nazwisko", (object)lastname ?? System.DBNull.Value);
                command.Parameters.AddWithValue("@pesel", (object)pesel ?? System.DBNull.Value);
                return command.ExecuteScalar();
            }
        }
    }

    /// <summary>
    /// Reads and writes the contacts that a patient's extension points at.
    /// </summary>
    public class contactsTableAdapter : BadanieTableAdapter<Patients.contactsDataTable>
    {
        public contactsTableAdapter() : base("contacts") { }

        public int FillByPatientId(Patients.contactsDataTable dataTable, int idPatient)
        {
            // A contact is returned once for each extension row of the patient that points at it
            // through any of the six reference columns. A contact referenced by two extension rows
            // therefore appears twice.
            return FillWhere(dataTable, "SELECT c.* FROM [contacts] c JOIN [patients_extension] e ON c.[id] IN (e.[ref_establishment], e.[ref_contact_mother], " +
                "e.[ref_contact_father], e.[ref_contact_tutor], e.[ref_other_address], e.[ref_pernament_address]) WHERE e.[ref_patient] = @value", idPatient);
        }
    }

    public class patients_extensionTableAdapter : BadanieTableAdapter<Patients.patients_extensionDataTable>
    {
        public patients_extensionTableAdapter() : base("patients_extension") { }

        public int FillByPatientId(Patients.patients_extensionDataTable dataTable, int idPatient) => FillByColumn(dataTable, "ref_patient", idPatient);
    }
}
