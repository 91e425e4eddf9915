using System;
using System.Data;
using System.Linq.Expressions;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Documents.General
{
    // The card steps of the study cards that keep more than one karta_main row of one code (a card C,
    // the spheres of a PRE card).
    public partial class KartaBadania
    {
        /// <summary>
        /// The karta_main row of the given id is one of this card's.
        /// </summary>
        public virtual bool IsMyKartaMainId(int idKartaMain) => DbKartaMainRow != null && DbKartaMainRow.RowState != DataRowState.Deleted && DbKartaMainRow.id == idKartaMain;

        /// <summary>
        /// Adds a karta_main row of this card's code to the study (one more of the code, such as a
        /// sphere of a PRE card) with one study date.
        /// </summary>
        public static void PrepareDBData(KartaBadania karta, out DataRowView rowKarta, out badanieDataSet.daty_badanDataTable datyBadan)
        {
            var badanie = karta.Badanie;
            rowKarta = badanie.TableFragmentKartaMain.DefaultView.AddNew();
            rowKarta["id_badania"] = badanie.CurrentBadanieRow["id"];
            rowKarta["typ_karty"] = karta.KartaCode;
            rowKarta["date_create"] = badanie.GetUTCDateTime();
            rowKarta.EndEdit();
            datyBadan = new badanieDataSet.daty_badanDataTable();
            var date = datyBadan.NewTypedRow();
            date.id_kartyMain = ((badanieDataSet.karta_mainRow)rowKarta.Row).id;
            date.data = badanie.GetUTCDateTime().Date;
            datyBadan.AddRow(date);
        }

        /// <summary>
        /// Writes one karta_main row of a card and its study dates.
        /// </summary>
        public static void SaveDBData(IDatabaseProvider databaseProvider, badanieDataSet.karta_mainRow kartaMain, badanieDataSet.daty_badanDataTable datyBadan)
        {
            using (var use = databaseProvider.DatabaseUseFactory.Use())
            {
                new karta_mainTableAdapter { Connection = use.Connection }.Update(kartaMain);
                if (datyBadan == null || kartaMain.RowState == DataRowState.Deleted || kartaMain.RowState == DataRowState.Detached)
                    return;
                foreach (badanieDataSet.daty_badanRow row in datyBadan.Rows)
                    if (row.RowState != DataRowState.Deleted && row.id_kartyMain != kartaMain.id)
                        row.id_kartyMain = kartaMain.id;
                new daty_badanTableAdapter { Connection = use.Connection }.Update(datyBadan);
            }
        }

        /// <summary>
        /// Marks one karta_main row of a card and its study dates deleted (they go at the next save) and
        /// lets go of them.
        /// </summary>
        public static void DeleteDBData(KartaBadania karta, ref DataRowView rowKarta, ref badanieDataSet.daty_badanDataTable datyBadan)
        {
            if (datyBadan != null)
                foreach (DataRow row in datyBadan.Rows)
                    if (row.RowState != DataRowState.Deleted)
                        row.Delete();
            if (rowKarta != null && rowKarta.Row.RowState != DataRowState.Deleted && rowKarta.Row.RowState != DataRowState.Detached)
                rowKarta.Delete();
            rowKarta = null;
            datyBadan = null;
        }

        /// <summary>
        /// The full name of the study the card belongs to.
        /// </summary>
        public virtual string KartaFullName() => BridaZa.Stuff.General.Documents.DocumentType.GetName(Badanie.TypBadania);

        protected void OnPropertyChanged<T>(Expression<Func<T>> property) => OnPropertyChanged(((MemberExpression)property.Body).Member.Name);

        protected bool SetProperty<T>(ref T field, T value, Expression<Func<T>> property)
        {
            if (Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(property);
            return true;
        }
    }
}
