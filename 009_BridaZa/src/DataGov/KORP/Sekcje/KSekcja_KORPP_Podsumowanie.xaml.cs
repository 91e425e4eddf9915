/*
 * A summary section control with seven fields, each with a regenerate button. The constructor
 * hides those buttons unless asked to show them. GetListOfSekcje wraps the panel's children as
 * KSekcja objects, and CreatePreBinding points every field at one shared row object.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DalbeBex.Content.Documents;
using BridaZa.DataGov.General.Sekcje;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORPP_Podsumowanie.xaml
    /// </summary>
    public partial class KSekcja_KORP_P_Podsumowanie : UserControl
    {
        public KSekcja_KORP_P_Podsumowanie(bool showRegenerateButtons = false)
        {
            InitializeComponent();
            // With the default false, all seven regenerate buttons are collapsed and take no
            // layout space. With true, they keep the visibility set in markup.
            if (!showRegenerateButtons)
            {
                btRegenerate_swr.Visibility = Visibility.Collapsed;
                btRegenerate_spr.Visibility = Visibility.Collapsed;
                btRegenerate_sorlf.Visibility = Visibility.Collapsed;
                btRegenerate_sorsf.Visibility = Visibility.Collapsed;
                btRegenerate_nr.Visibility = Visibility.Collapsed;
                btRegenerate_wn1.Visibility = Visibility.Collapsed;
                btRegenerate_wn2.Visibility = Visibility.Collapsed;
            }

        }
        public List<KSekcja> GetListOfSekcje()
        {
            List<KSekcja> retval = new List<KSekcja>();
            foreach (FrameworkElement item in stackSekcje.Children)
            {
                // Each child of stackSekcje becomes one KSekcja built with true as its second
                // argument, in display order. An empty panel yields an empty list.
                retval.Add(new KSekcja(item,true));
            }
            return retval;
        }

        /// <summary>
        /// The same object becomes the DataContext of all seven fields, so their bindings resolve
        /// against that single row.
        /// </summary>
        public void CreatePreBinding(object karta_korp_pRowView)
        {
            swr.DataContext = karta_korp_pRowView;
            spr.DataContext = karta_korp_pRowView;
            sorlf.DataContext = karta_korp_pRowView;
            sorsf.DataContext = karta_korp_pRowView;
            nr.DataContext = karta_korp_pRowView;
            wn1.DataContext = karta_korp_pRowView;
            wn2.DataContext = karta_korp_pRowView;
        }
    }
}
