/*
 * Holds the rows and inner control of one PREAG card so they can be checked and passed around
 * together. SetValues fills the rows and Clean drops everything.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Common;
using BridaZa.DataGov.KORP;
using BridaZa.MainContentGov.Badania;
using BridaZa.Documents;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.DataGov.BadanieContent;
using BridaZa.MainContentGov.Badania.Konwertery;

namespace BridaZa.DataGov.KORP
{
    public class KartaPREAGData
    {
        public DataRowView rowViewKartaMain = null;
        public badanieDataSet.daty_badanDataTable tableDatyBadan = null;
        public DataRowView rowViewPREAG = null;
        public KSekcja_KORP_PRE_Xinner controlXinner = null;

        /// <summary>
        /// True whenever a main row view is held, whatever the other fields contain.
        /// </summary>
        public Boolean Exists
        {
            get { return (rowViewKartaMain != null); }
        }
        /// <summary>
        /// Check Exists first; with no main row view this throws.
        /// </summary>
        public badanieDataSet.karta_mainRow KartaMainRow
        {
            get { return (badanieDataSet.karta_mainRow)rowViewKartaMain.Row; }
        }

        public void SetValues(DataRowView kartaMainRowView, badanieDataSet.daty_badanDataTable datyBadanTable, DataRowView rvPREAG)
        {
            rowViewKartaMain = kartaMainRowView;
            // The date table is kept only alongside a main row, so a null main row always leaves
            // it null.
            if (kartaMainRowView == null)
                tableDatyBadan = null;
            else
                tableDatyBadan = datyBadanTable;
            
            rowViewPREAG = rvPREAG;
        }

        public void Clean()
        {
            rowViewKartaMain = null;
            tableDatyBadan = null;
            rowViewPREAG = null;

            // Clean also drops controlXinner, which SetValues never sets.
            controlXinner = null;
        }
    }
}
