#pragma warning disable CA1416
using DalbeBex.Control.CustomControls.ExtendedControls;
using DalbeBex.Documents.DataGridTables.Wygenerowane;
using DalbeBex.Logic.Dictionaries.Selectors;
using BridaZa.Authentication;
using BridaZa.Database;
using BridaZa.DataGov.Assembler;
using BridaZa.DataGov.General.Sekcje.Study.KartaP.Elementy;
using BridaZa.DataGov.KORP.Obliczenia;
using BridaZa.DataGov.KORP.Obliczenia.Factory;
using BridaZa.DataGov.KORP.Version.Sekcje.Sekcje_Pomocnicze;
using BridaZa.Documents;
using BridaZa.Documents.Models.Sekcje.EksportZBazy;
using BridaZa.Documents.Views.Cards.Elements.Defaults;
using BridaZa.Documents.Views.DocumentHeaderDefinition;
using BridaZa.Dynamics;
using BridaZa.Interfaces.Serwisy;
using BridaZa.Patients.Controls;
using BridaZa.Stuff;
using BridaZa.UpdateElements;
using BridaZa.WindowsDefinition;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;
using DalbeBex.Data.Dictionaries.Table;
using DalbeBex.Logic.Dictionaries;
using BridaZa.Documents.Dictionaries;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.OtherTools.Programs.Window;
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
