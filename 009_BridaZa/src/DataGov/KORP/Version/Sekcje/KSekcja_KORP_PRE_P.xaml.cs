/*
 * Code-behind for a WPF user control that exposes its stacked sections as a KSekcja tree and binds
 * its two summary grids to a data row.
 */
#pragma warning disable CA1416
using DalbeBex.Content.Documents;
using BridaZa.Authentication;
using BridaZa.Database;
using BridaZa.Documents;
using BridaZa.Documents.Views;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using DateTime = System.DateTime;

namespace BridaZa.DataGov.KORP.Version.Sekcje {
    public partial class KSekcja_KORP_PRE_P : UserControl {
        
        
        public KSekcja_KORP_PRE_P() {
            InitializeComponent();
        }
        /// <summary>
        /// Builds a one-element list whose single root holds one child per element of stackSekcje,
        /// in stack order; three stacked elements give one root with three children.
        /// </summary>
        public List<KSekcja> GetListOfSekcje() {
            List<KSekcja> re = new List<KSekcja>();
            KSekcja rootSekcja = new KSekcja(null, true);
            re.Add(rootSekcja);
            for (int i = 0; i < this.stackSekcje.Children.Count; i++) {
                // The cast throws if a stacked child is not a FrameworkElement.
                rootSekcja.Children_Add(new KSekcja((FrameworkElement)this.stackSekcje.Children[i], true));
            }
            return re;
        }
        public void CreateBinding( DataRowView dataContentPRE_P, DataRowView kartaMainRow){

            // Both grids share the same row, so their XAML bindings resolve against that row's
            // columns.
            this.gridPodsumowanie1.DataContext = dataContentPRE_P;
            this.gridPodsumowanie2.DataContext = dataContentPRE_P;
        }
    }
}
