/*
 * Keeps one PREAG card's pieces together: its main row view, dates table, PREAG row view and inner
 * section control. SetValues fills them and Clean resets them.
 */
using System;
using System.Data;
using BridaZa.DataGov.KORP.Version.Sekcje;
using static BridaZa.Documents.badanieDataSet;

namespace BridaZa.DataGov.KORP.Version
{
    public class KartaPREAGData
    {
        public DataRowView rowViewKartaMain;
        public daty_badanDataTable tableDatyBadan;
        public DataRowView rowViewPREAG;
        public KSekcja_KORP_PRE_Xinner controlXinner;

        /// <summary>
        /// The card counts as existing only when a main row view is set, and KartaMainRow needs
        /// that view.
        /// </summary>
        public bool Exists {
            get { return this.rowViewKartaMain != null; }
        }

        public karta_mainRow KartaMainRow {
            get { return (karta_mainRow)this.rowViewKartaMain.Row; }
        }

        public void SetValues(DataRowView kartaMainRowView, daty_badanDataTable datyBadanTable, DataRowView rvPREAG)
        {
            this.rowViewKartaMain = kartaMainRowView;
            // Without a main row, the dates table is dropped too; controlXinner is left unchanged.
            if (kartaMainRowView == null)
            {
                this.tableDatyBadan = null;
            }
            else
            {
                this.tableDatyBadan = datyBadanTable;
            }

            this.rowViewPREAG = rvPREAG;

        }

        public void Clean()
        {
            // Resets all four fields, including the control that SetValues never touches.
            this.rowViewKartaMain = null;
            this.tableDatyBadan = null;
            this.rowViewPREAG = null;
            this.controlXinner = null;
        }



    }
}
