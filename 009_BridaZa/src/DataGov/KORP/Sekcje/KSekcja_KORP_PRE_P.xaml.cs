/*
 * Code-behind for a section that exposes its parts as a KSekcja tree and binds its fields.
 * GetListOfSekcje builds one root with no element, and each child of stackSekcje becomes a child
 * of that root, in order. CreateBinding gives both gridPodsumowanie grids the same data row and
 * binds the examiner box two-way to the card's main row.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CSharpClasses;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Ogolne.Interface;
using BridaZa.MainContentGov.Badania;
using BridaZa.Documents;
using BridaZa.Documents.General;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORP_PRE_P.xaml
    /// </summary>
    public partial class KSekcja_KORP_PRE_P : UserControl
    {


        public KSekcja_KORP_PRE_P()
        {
            InitializeComponent();
        }

        public List<KSekcja> GetListOfSekcje()
        {
            var list = new List<KSekcja>();
            // The returned list always holds just this root; the stackSekcje elements are
            // reachable only through its Children.
            var main = new KSekcja(null, true);
            list.Add(main);

            for (int i = 0; i < stackSekcje.Children.Count; i++)
            {
                main.Children.Add(new KSekcja((FrameworkElement)stackSekcje.Children[i], true));
            }
            return list;
         }

        public void CreateBinding(DataRowView dataContentPRE_P, DataRowView kartaMainRow)
        {
            gridPodsumowanie1.DataContext = dataContentPRE_P;
            gridPodsumowanie2.DataContext = dataContentPRE_P;
            // Two-way, so edits in the box go back into osoba_badajaca of kartaMainRow.
            var binding = new Binding("osoba_badajaca") { Mode = BindingMode.TwoWay, Source = kartaMainRow };
            TextBoxOsobBad.SetBinding(ExtendedTextBoxWithPopupNameOfUser.TextProperty, binding);
        }
    }
}
