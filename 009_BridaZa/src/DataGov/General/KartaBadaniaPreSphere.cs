using System.Data;
using BridaZa.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.General
{
    /// <summary>
    /// One sphere of a PRE card: the sphere's definition, its own karta_main row (numbered by the
    /// sphere) with the study dates, and its row of PRE attempts by age level.
    /// </summary>
    public class KartaBadaniaPreSphere
    {
        public KartaBadaniaPreSphere(Sphere sphere, DataRowView kartaViewMain, badanieDataSet.daty_badanDataTable datyBadan, DataRowView kartaViewPREAG)
        {
            Sphere = sphere;
            KartaViewMain = kartaViewMain;
            DatyBadan = datyBadan;
            KartaViewPREAG = kartaViewPREAG;
        }

        public Sphere Sphere { get; }
        public DataRowView KartaViewMain { get; }
        public badanieDataSet.daty_badanDataTable DatyBadan { get; }
        public DataRowView KartaViewPREAG { get; set; }

        /// <summary>
        /// Deletes the sphere's rows: its attempts, its dates and its karta_main row.
        /// </summary>
        public void Delete()
        {
            if (KartaViewPREAG != null && KartaViewPREAG.Row.RowState != DataRowState.Deleted && KartaViewPREAG.Row.RowState != DataRowState.Detached)
                KartaViewPREAG.Delete();
            KartaViewPREAG = null;
            if (DatyBadan != null)
                foreach (DataRow row in DatyBadan.Rows)
                    if (row.RowState != DataRowState.Deleted)
                        row.Delete();
            if (KartaViewMain != null && KartaViewMain.Row.RowState != DataRowState.Deleted && KartaViewMain.Row.RowState != DataRowState.Detached)
                KartaViewMain.Delete();
        }
    }
}
