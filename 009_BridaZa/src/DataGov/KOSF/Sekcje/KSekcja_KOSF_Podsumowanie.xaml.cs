/*
 * Summary section control that lists its stacked child sections and binds four of its fields to
 * one row object supplied by the caller.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DalbeBex.Content.Documents;
using DalbeBex.Controls;

namespace BridaZa.DataGov.KOSF.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KOSF_Podsumowanie.xaml
    /// </summary>
    public partial class KSekcja_KOSF_Podsumowanie : UserControl
    {
        public List<KSekcja> GetListOfSekcje()
        {
            List<KSekcja> lista = new List<KSekcja>();

            // Builds a new list on each call, one entry per stackSekcje child in panel order; an
            // empty panel gives an empty list.
            foreach (FrameworkElement child in stackSekcje.Children)
            {
                lista.Add(new KSekcja(child, true));
            }

            return lista;
        }

        public KSekcja_KOSF_Podsumowanie()
        {
            InitializeComponent();
        }

        public void SetDataContext(object karta_kosfRowView)
        {
            // Only these four controls receive the row; other elements keep their inherited
            // DataContext.
            uwagi.DataContext = karta_kosfRowView;
            zdpbku.DataContext = karta_kosfRowView;
            zdbks.DataContext = karta_kosfRowView;
            spt.DataContext = karta_kosfRowView;
        }

        private void uwagiWynik_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse-up on the result area moves keyboard focus to uwagi.
            uwagi.Focus();
        }
    }
}
