/*
 * An interview section page implementing IKSekcja_Wywiad. SetData must run first: it stores the
 * card and binds the examiner box two-way to the card's main row. It also gives individual fields
 * their own sources, hands dataRowView to the rest, and sets the footer page code. When a user row
 * is picked in the examiner popup, the handler passes it to the stored card and closes the popup.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using CSharpClasses;
using CSharpClasses.ChartAPI;
using CSharpClasses.ChartAPI.GoogleChart;
using CSharpClasses.ChartAPI.GoogleChart.DataCommonElements;
using CSharpClasses.ChartAPI.GoogleChart.StandardChart;
using CSharpClasses.Controls;
using CSharpClasses.Data;
using DataGov.General.KORP.KORP_M;
using KataForest;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.MainContentGov.Badania;
using badanieDataSet = CSharpClasses.DBConnector.badanieDataSet;
using BridaZa.Reference;
using BridaZa.DataGov.KORP.Ogolne;
using BridaZa.DataGov.KORP.Ogolne.Interface;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_KORPW.xaml
    /// </summary>
    public partial class KSekcja_KORPW : UserControl, IKSekcja_Wywiad
    {

        public static readonly DependencyProperty dataViewProperty = DependencyProperty.Register("dataRowView", typeof(DataView), typeof(KSekcja_KORPW), new UIPropertyMetadata());
        KartaBadania _kartaBadania;

        public KSekcja_KORPW()
        {
            InitializeComponent();
        }

        public void SetData(KartaBadania kartaBadania, string kartaName, DataRowView dataRowView, badanieDataSet.daty_badanDataTable datyBadan, badanieDataSet.karta_mainRow kartaMain)
        {
            _kartaBadania = kartaBadania;
            // Checked before any binding is made, because field00b takes its context from the
            // first row of this table's default view.
            if (datyBadan.Rows.Count == 0)
                throw new Exception("KSekcja_KORPW.SetData -> tabela daty badań jest pusta!");

            //inicjalizacja wartości -> powiązania z danymi
            TextBoxOsobBad.DataView = kartaBadania.Badanie.Users.DefaultView;
            Binding bindingOsobaBadajaca = new Binding("osoba_badajaca")
            {
                Source = kartaBadania.KartaMainRowView,
                Mode = BindingMode.TwoWay
            };

            TextBoxOsobBad.SetBinding(CSharpClasses.Controls.ExtendedTextBoxWithPopupNameOfUser.TextProperty, bindingOsobaBadajaca);
            // The handler is added on each SetData call and depends on _kartaBadania having been
            // set above.
            TextBoxOsobBad.PropertyChanged += TextBoxOsobBad_PropertyChanged;

            // Fields placed before dataContextFrom get their own sources here. The loop then gives
            // dataRowView to dataContextFrom and every later child of kartaWywiad, so child order
            // decides each field's source. If dataContextFrom is not a direct child, IndexOf
            // returns -1 and indexing throws.
            BirdDate.DataContext = kartaBadania.Badanie.WiekMetryka;
            field00b.DataContext = datyBadan.DefaultView[0];   // <- źródło danych
            field01.DataContext = kartaBadania.Badanie.BadanieRowView;   // <- źródło danych
            //pozostałe elementy (od dataContextFrom)
            for (int i = kartaWywiad.Children.IndexOf(dataContextFrom); i < kartaWywiad.Children.Count; i++)
                ((FrameworkElement)kartaWywiad.Children[i]).DataContext = dataRowView;
            footer.PageCode = kartaName;
        }

        /// <summary>
        /// Returns every child of kartaWywiad in order, cast to FrameworkElement.
        /// </summary>
        public List<FrameworkElement> GetListOfSekcje()
        {
            List<FrameworkElement> retval = new List<FrameworkElement>();
            for (int i = 0; i < kartaWywiad.Children.Count; i++)
                retval.Add((FrameworkElement)kartaWywiad.Children[i]);
            return retval;
        }

        #region handlers

        private void TextBoxOsobBad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a SelectedRowView change matters: the chosen user row goes to SetOperator and
            // the popup is closed.
            if (e.PropertyName == "SelectedRowView")
            {
                _kartaBadania.SetOperator(TextBoxOsobBad.SelectedRowView);
                TextBoxOsobBad.PopupIsOpen = false;
            }
        }

        #endregion
    }
}
