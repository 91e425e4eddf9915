using System.Data;
using static BridaZa.Authentication.DataSets;

namespace BridaZa
{
    /// <summary>
    /// The patients as the study screens check them before opening or creating a document (names and the
    /// hidden flag of an inactive patient), a table the typed dataset's Designer halves do not hold.
    /// </summary>
    public partial class bridazaDataSet
    {
        public class pacjenciDataTable : TypedTable<pacjenciRow>
        {
            public pacjenciDataTable() : base("pacjenci",
                ("id", typeof(int), true), ("imie", typeof(string), false), ("nazwisko", typeof(string), false), ("hidden", typeof(bool), false))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new pacjenciRow(builder);
        }

        public class pacjenciRow : TypedRow
        {
            internal pacjenciRow(DataRowBuilder builder) : base(builder) { }

            public int id { get => Get<int>(nameof(id)); set => this[nameof(id)] = value; }
            public string imie { get => Get<string>(nameof(imie)); set => this[nameof(imie)] = value; }
            public string nazwisko { get => Get<string>(nameof(nazwisko)); set => this[nameof(nazwisko)] = value; }
            public bool hidden { get => Get<bool>(nameof(hidden)); set => this[nameof(hidden)] = value; }
        }
    }
}

namespace BridaZa.bridazaDataSetTableAdapters
{
    /// <summary>The patients (pacjenci table), on the caller's connection; every value a parameter.</summary>
    public class pacjenciTableAdapter : BridaZa.Authentication.DataSetsTableAdapters.DataSetsTableAdapterBase
    {
        protected override string DbTable => "pacjenci";
        protected override string[] KeyColumns => new[] { "id" };
        protected override string[] DataColumns => new[] { "imie", "nazwisko", "hidden" };

        public int FillById(bridazaDataSet.pacjenciDataTable table, int id)
            => FillWith(table, SelectAll + " WHERE [id] = @id", ("@id", id));

        /// <summary>1 when the patient of this id is inactive (hidden), else 0.</summary>
        public object PatientIsHidden(int id)
            => Scalar("SELECT COUNT(*) FROM [pacjenci] WHERE [id] = @id AND [hidden] = 1", ("@id", id));
    }
}
