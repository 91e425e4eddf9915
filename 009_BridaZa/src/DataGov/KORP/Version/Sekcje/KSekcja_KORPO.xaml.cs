#pragma warning disable CA1416
using DalbeBex.Control.CustomControls.ExtendedControls;
using DalbeBex.Logic.Dictionaries.Selectors;
using KneoAssember;
using BridaZa.AppPage;
using BridaZa.Authentication;
using BridaZa.Database;
using BridaZa.DataGov.Assembler;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.DataGov.KORP.Obliczenia;
using BridaZa.DataGov.KORP.Version.Sekcje.Sekcje_Pomocnicze;
using BridaZa.Documents;
using BridaZa.Documents.Models.Sekcje.EksportZBazy;
using BridaZa.Documents.Version;
using BridaZa.Documents.Views;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Documents.Views.Cards.Elements.Defaults;
using BridaZa.Documents.Views.DocumentHeaderDefinition;
using BridaZa.Documents.Views.Results;
using BridaZa.Documents.Views.Results.CardBasics;
using BridaZa.Dynamics;
using BridaZa.Interfaces.Serwisy;
using BridaZa.OtherTools.Programs;
using BridaZa.Patients.Controls;
using BridaZa.Stuff;
using BridaZa.UpdateElements;
using BridaZa.WindowsDefinition;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Version.Sekcje {
    public partial class KSekcja_KORPO : UserControl {
        /// <summary>
        /// Hosts six observation summary cards (doc01 to doc06) and the doc07 grid, stacked in the
        /// order declared in kartaObserwacji. The constructor only builds that tree and fills
        /// nothing in.
        /// </summary>
        public KSekcja_KORPO() {
            InitializeComponent();
        }
    }
}
