/*
 * Turns each child of the structs panel into a KSekcja, in child order, to be used as document
 * sections.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section.Division;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.Documents.View
{
    /// <summary>
    /// Logika interakcji dla klasy view_MEN_I_54_2.xaml
    /// </summary>
    public partial class view_MEN_I_54_2 : UserControl
    {
        public view_MEN_I_54_2()
        {
            InitializeComponent();
        }

        #region Document
        public List<KSekcja> GetKSekcje()
        {
            List<KSekcja> kSekcjes = new List<KSekcja>();
            foreach (var elem in structs.Children)
            {
                // Sets no DataContext here. A child that is not a FrameworkElement makes the cast
                // throw.
                kSekcjes.Add(new KSekcja((FrameworkElement)elem, true));
            }
            return kSekcjes;
        }
        #endregion
    }
}
