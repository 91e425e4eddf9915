/*
 * A WPF section control. After construction, CreateBinding gives the whole control one data
 * context, while the examiner text box is bound separately to the main card row.
 */
using System.CodeDom.Compiler;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using CSharpClasses.Data;
using DataGov.General.KORP.KORP_M;
using KataForest;
using BridaZa.DataGov.General.Sekcje;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Reference;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORPP.xaml
    /// </summary>
    public partial class KSekcja_KORP_P : UserControl
    {
        public KSekcja_KORP_P()
        {
            InitializeComponent();
        }

        public void CreateBinding(object dataContent, DataRowView kartaMainRow)
        {
            this.DataContext = dataContent; //oznaczmy wszystko kontekstem dataContent i...
            //osoby badające
            Binding binding = new Binding("osoba_badajaca") { Mode = BindingMode.TwoWay, Source = kartaMainRow };
            // The explicit Source overrides the inherited DataContext, so the two-way binding
            // writes text edits into the osoba_badajaca column of kartaMainRow rather than into
            // dataContent.
            TextBoxOsobBad.SetBinding(CSharpClasses.Controls.ExtendedTextBoxWithPopupNameOfUser.TextProperty, binding);

        }

    }
}
