/*
 * Adds to the typed dataset the constructor, typed row access and row creation of the KORP
 * dictionary table, and typed properties for its row type over named columns. The DataTable calls
 * NewRowFromBuilder for each row it creates, so its rows are slownik_korp_ptRow and the casts in
 * the indexer and in Newslownik_korp_ptRow hold. The four text getters go through GetText, which
 * throws StrongTypingException on DBNull. Callers therefore test the matching Is...Null method
 * before reading a column that may be empty.
 */
using System;
using System.Data;

namespace BridaZa
{
    /// <summary>
    /// The parts of the typed dataset that its two Designer halves call but do not hold: the
    /// constructor of the KORP therapy-plan dictionary table, its row type and the row methods.
    /// </summary>
    public partial class bridazaDataSet
    {
        public partial class slownik_korp_ptDataTable
        {
            public slownik_korp_ptDataTable()
            {
                this.TableName = "slownik_korp_pt";
                // InitClass runs between BeginInit and EndInit, so the table's setup is treated as
                // one initialization that finishes only after it has run.
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public slownik_korp_ptRow this[int index] => (slownik_korp_ptRow)this.Rows[index];

            public slownik_korp_ptRow Newslownik_korp_ptRow() => (slownik_korp_ptRow)this.NewRow();

            public void Addslownik_korp_ptRow(slownik_korp_ptRow row) => this.Rows.Add(row);

            /// <summary>
            /// DataTable calls this for every row it makes, from NewRow or from a fill, and that is
            /// what keeps the casts to slownik_korp_ptRow in this class valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new slownik_korp_ptRow(builder);

            protected override Type GetRowType() => typeof(slownik_korp_ptRow);
        }

        /// <summary>
        /// One sphere (A to G) of the dictionary. The per-age-level columns are read by name.
        /// </summary>
        public partial class slownik_korp_ptRow : DataRow
        {
            internal slownik_korp_ptRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Reads a column by name as text. A DBNull value raises StrongTypingException naming
            /// the column, so an empty cell is never returned as null.
            /// </summary>
            private string GetText(string column)
            {
                if (this.IsNull(column))
                    throw new StrongTypingException($"The value for column '{column}' in table 'slownik_korp_pt' is DBNull.", null);
                return (string)this[column];
            }

            public string sfera
            {
                // Unlike the other text columns this one is cast directly, so reading a DBNull
                // sfera raises InvalidCastException rather than StrongTypingException, and there
                // is no Is...Null method for it.
                get => (string)this["sfera"];
                set => this["sfera"] = value;
            }

            public string UST3_CelOgolny
            {
                get => GetText("UST3_CelOgolny");
                set => this["UST3_CelOgolny"] = value;
            }

            public string UST5A_TekstDefPozWieku
            {
                get => GetText("UST5A_TekstDefPozWieku");
                set => this["UST5A_TekstDefPozWieku"] = value;
            }

            public string UST6A_TekstPDPozytywny
            {
                get => GetText("UST6A_TekstPDPozytywny");
                set => this["UST6A_TekstPDPozytywny"] = value;
            }

            public string UST6B_TekstPDNegatywny
            {
                get => GetText("UST6B_TekstPDNegatywny");
                set => this["UST6B_TekstPDNegatywny"] = value;
            }

            public bool IsUST3_CelOgolnyNull() => this.IsNull("UST3_CelOgolny");

            public bool IsUST5A_TekstDefPozWiekuNull() => this.IsNull("UST5A_TekstDefPozWieku");

            public bool IsUST6A_TekstPDPozytywnyNull() => this.IsNull("UST6A_TekstPDPozytywny");

            public bool IsUST6B_TekstPDNegatywnyNull() => this.IsNull("UST6B_TekstPDNegatywny");
        }
    }
}
