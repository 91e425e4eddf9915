using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.Views.Cards;
using DalbeBex.Resources.Lang.TextDict;

namespace BridaZa.DataGov.General.Sekcje.Cards
{
    /// <summary>
    /// Interaction logic for KSekcja_KartaW.xaml
    /// </summary>
    public partial class KSekcja_KartaW : UserControl
    {
        public static readonly DependencyProperty KartaBadaniaProperty = DependencyProperty.Register("KartaBadania", typeof(KartaBadania), typeof(KSekcja_KartaW), new UIPropertyMetadata());
        public KartaBadania KartaBadania
        {
            get => (KartaBadania)GetValue(KartaBadaniaProperty);
            private set => SetValue(KartaBadaniaProperty, value);
        }
        public static readonly DependencyProperty dataViewProperty = DependencyProperty.Register("dataRowView", typeof(DataView), typeof(KSekcja_KartaW), new UIPropertyMetadata());

        public KSekcja_KartaW()
        {
            InitializeComponent();
        }



        public void SetData(KartaBadania kartaBadania, string kartaName, DataRowView dataRowView, badanieDataSet.daty_badanDataTable datyBadan, badanieDataSet.karta_mainRow kartaMain)
        {
            KartaBadania = kartaBadania;
#if DEBUG
            if (datyBadan.Rows.Count == 0)
            {
                throw new Exception("KSekcja_KORPW.SetData -> tabela daty badań jest pusta!");
            }

#endif
            BirdDate.DataContext = kartaBadania.Badanie.WiekMetryka;
            field00b.DataContext = datyBadan.DefaultView[0];
            field01.DataContext = kartaBadania.Badanie.BadanieRowView;
            for (int i = kartaWywiad.Children.IndexOf(dataContextFrom); i < kartaWywiad.Children.Count; i++)
            {
                ((FrameworkElement)kartaWywiad.Children[i]).DataContext = dataRowView;
            }
            footer.PageCode = kartaName;


        }


        public List<FrameworkElement> GetListOfSekcje()
        {
            List<FrameworkElement> fe = new List<FrameworkElement>();
            for (int i = 0; i < kartaWywiad.Children.Count; i++)
            {
                fe.Add((FrameworkElement)kartaWywiad.Children[i]);
            }
            return fe;
        }

    }
}
