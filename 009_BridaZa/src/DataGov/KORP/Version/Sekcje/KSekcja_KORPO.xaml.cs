#pragma warning disable CA1416
using BridaZa.Authentication;
using BridaZa.Database;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.Documents;
using BridaZa.Documents.Views;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff;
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
