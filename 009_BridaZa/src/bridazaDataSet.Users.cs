using System.Data;
using static BridaZa.Authentication.DataSets;

namespace BridaZa
{
    /// <summary>
    /// The users a study offers as examiners of its cards (BadanieViewModel.Users): id, first name
    /// and surname of every user that is not hidden.
    /// </summary>
    public partial class bridazaDataSet
    {
        public class uzytkownicyDataTable : TypedTable<uzytkownicyRow>
        {
            public uzytkownicyDataTable() : base("uzytkownicy",
                ("id", typeof(int), true), ("imie", typeof(string), false), ("nazwisko", typeof(string), false))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new uzytkownicyRow(builder);
        }

        public class uzytkownicyRow : TypedRow
        {
            internal uzytkownicyRow(DataRowBuilder builder) : base(builder) { }

            public int id { get => Get<int>(nameof(id)); set => this[nameof(id)] = value; }
            public string imie { get => Get<string>(nameof(imie)); set => this[nameof(imie)] = value; }
            public string nazwisko { get => Get<string>(nameof(nazwisko)); set => this[nameof(nazwisko)] = value; }
        }
    }
}
