#pragma warning disable CA1416
using BridaZa.Authentication;
using BridaZa.Database;
using BridaZa.Documents;
using BridaZa.Stuff;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;
using BridaZa.Documents.Views.Cards.Elements;
using DataTable = System.Data.DataTable;

namespace BridaZa.DataGov.KORP.Version.Sekcje {
    public partial class KSekcja_KORP_P : UserControl {
        /// <summary>
        /// Holds the examiner combo, the certificate number, the card symbols, the examinee's data
        /// and the age profile panel. The constructor binds none of them.
        /// </summary>
        public KSekcja_KORP_P() {
            InitializeComponent();
        }
    }
}
