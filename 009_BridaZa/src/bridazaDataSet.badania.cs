using System.Data;
using static BridaZa.Authentication.DataSets;

namespace BridaZa
{
    /// <summary>
    /// The study rows the document factory reads before opening a study (the patient, the hidden flag and the
    /// user protecting it), a table the typed dataset's Designer halves do not hold.
    /// </summary>
    public partial class bridazaDataSet
    {
        public class badaniaDataTable : TypedTable<badaniaRow>
        {
            public badaniaDataTable() : base("badania",
                ("id", typeof(int), true), ("id_pacjenta", typeof(int), false), ("typ_badania", typeof(string), false),
                ("badanie_wersja", typeof(int), false), ("hidden", typeof(bool), false), ("id_userProtected", typeof(int), false))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new badaniaRow(builder);
        }

        public class badaniaRow : TypedRow
        {
            internal badaniaRow(DataRowBuilder builder) : base(builder) { }

            public int id { get => Get<int>(nameof(id)); set => this[nameof(id)] = value; }
            public int id_pacjenta { get => Get<int>(nameof(id_pacjenta)); set => this[nameof(id_pacjenta)] = value; }
        }
    }
}

namespace BridaZa.bridazaDataSetTableAdapters
{
    /// <summary>The studies (badania table), on the caller's connection; every value a parameter.</summary>
    public class badaniaTableAdapter : BridaZa.Authentication.DataSetsTableAdapters.DataSetsTableAdapterBase
    {
        protected override string DbTable => "badania";
        protected override string[] KeyColumns => new[] { "id" };
        protected override string[] DataColumns => new[] { "id_pacjenta", "typ_badania", "badanie_wersja", "hidden", "id_userProtected" };

        public int FillByIdBadania(bridazaDataSet.badaniaDataTable table, int id)
            => FillWith(table, SelectAll + " WHERE [id] = @id", ("@id", id));
    }
}
