/*
 * Connects the controls of a form section to the data of a KartaBadania. SetData points each field
 * at its own source and binds the examiner text box two-way to the card's main row. It also gives
 * the supplied row to every kartaWywiad child from dataContextFrom onward. GetListOfSekcje returns
 * all of kartaWywiad's children in layout order. Picking a user in the examiner popup passes that
 * row to the card through SetOperator. SetData must run before that picker is used, because the
 * handler reads the _kartaBadania it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
    // <KORP_W_V1>
    /// <summary>
    /// Interaction logic for KSekcja_KORPW_V1.xaml
    /// </summary>
    public partial class KSekcja_KORPW_V1 : UserControl, IKSekcja_Wywiad
    {
        public static readonly DependencyProperty dataViewProperty = DependencyProperty.Register(
            "dataRowView", typeof(DataView), typeof(KSekcja_KORPW_V1), new UIPropertyMetadata());

        private KartaBadania _kartaBadania;


        public KSekcja_KORPW_V1()
        {
            InitializeComponent();
        }

        public void SetData(KartaBadania kartaBadania, string kartaName, DataRowView dataRowView,
                            badanieDataSet.daty_badanDataTable datyBadan, badanieDataSet.karta_mainRow kartaMain)
        {
            _kartaBadania = kartaBadania;
            // field00b below binds to DefaultView[0], so an empty dates table is rejected here,
            // before any binding is set.
            if (datyBadan.Rows.Count == 0) throw new Exception("KSekcja_KORPW.SetData -> tabela daty badań jest pusta!");
            TextBoxOsobBad.DataView = kartaBadania.Badanie.Users.DefaultView;
            // Two-way, so a name typed or picked in the box is written back into the
            // osoba_badajaca column of the card's main row.
            var binding = new Binding("osoba_badajaca") { Source = kartaBadania.KartaMainRowView, Mode = BindingMode.TwoWay };
            TextBoxOsobBad.SetBinding(ExtendedTextBoxWithPopupNameOfUser.TextProperty, binding);
            // Every SetData call adds one more subscription, and each subscription runs the
            // handler once per notification.
            TextBoxOsobBad.PropertyChanged += TextBoxOsobBad_PropertyChanged;
            BirdDate.DataContext = kartaBadania.Badanie.WiekMetryka;
            field00b.DataContext = datyBadan.DefaultView[0];
            field01.DataContext = kartaBadania.Badanie.BadanieRowView;
            // Children before dataContextFrom keep the contexts set above. For example, with five
            // children and dataContextFrom at index 2, children 2 to 4 get dataRowView.
            for (int i = kartaWywiad.Children.IndexOf(dataContextFrom); i < kartaWywiad.Children.Count; i++)
            {
                ((FrameworkElement)kartaWywiad.Children[i]).DataContext = dataRowView;
            }
            footer.PageCode = kartaName;
        }

        public List<FrameworkElement> GetListOfSekcje()
        {
            var list = new List<FrameworkElement>();
            // The cast requires every child of kartaWywiad to be a FrameworkElement.
            for (int i = 0; i < kartaWywiad.Children.Count; i++)
            {
                list.Add((FrameworkElement)kartaWywiad.Children[i]);
            }

            return list;
        }


        private void TextBoxOsobBad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only selection changes matter here; other property notifications from the box are
            // ignored.
            if (e.PropertyName == "SelectedRowView")
            {
                _kartaBadania.SetOperator(TextBoxOsobBad.SelectedRowView);
                TextBoxOsobBad.PopupIsOpen = false;
            }
        }
    }
    // </KORP_W_V1>
}
