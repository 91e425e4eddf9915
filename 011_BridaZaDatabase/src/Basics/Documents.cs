/*
 * Defines a data set with one table, badania, whose columns are given as name and type pairs to
 * the shared BadanieTable base, along with a factory that wraps each DataRowBuilder in a
 * badaniaRow.
 */
using BridaZa.Documents;
using System;
using System.Data;

namespace BridaZa.Database
{
    /// <summary>
    /// Typed data set of the documents list: the study rows (badania) with the columns the list
    /// reads and the soft delete writes.
    /// </summary>
    public partial class Documents : DataSet
    {
        public Documents()
        {
            DataSetName = "Documents";
            Tables.Add(new badaniaDataTable());
        }

        /// <summary>
        /// Looked up by name and cast on each access, so it relies on the table the constructor
        /// added under the name badania.
        /// </summary>
        public badaniaDataTable badania => (badaniaDataTable)Tables["badania"];

        public class badaniaDataTable : badanieDataSet.BadanieTable<badaniaRow>
        {
            /// <summary>
            /// The factory lambda is how the base table creates rows, and it is the route by which
            /// the internal badaniaRow constructor gets called.
            /// </summary>
            public badaniaDataTable() : base("badania", b => new badaniaRow(b),
                ("id_pacjenta", typeof(int)), ("typ_badania", typeof(string)), ("status", typeof(string)),
                ("data_badania", typeof(DateTime)), ("imie", typeof(string)), ("nazwisko", typeof(string)),
                ("pesel", typeof(string)), ("data_urodzenia", typeof(DateTime)), ("ordinal_study_number", typeof(string)),
                ("hidden", typeof(bool)), ("przyczynaUsuniecia", typeof(string)), ("id_userProtected", typeof(int)))
            { }
        }

        public class badaniaRow : badanieDataSet.BadanieRow
        {
            internal badaniaRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}
