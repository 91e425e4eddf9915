/*
 * A card header showing the person's name and birth data, the study dates and the examining user.
 * Data can come from four places: a KartaBadania data context, the KartaMainRowView and DateTable
 * setters, KartaBadaniaRef, or a direct SetParams call. Every path ends in SetParams, which needs
 * both a main row and a date table. Choosing a user in the popup box records that user as the
 * card's operator through KartaBadania.SetOperator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CSharpClasses.Controls;
using BridaZa.MainContentGov.Badania;
using BridaZa.Documents;
using BridaZa.Documents.General;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.Views.Cards.Elements
{
    /// <summary>
    /// Interaction logic for CardDocumentId.xaml
    /// </summary>
    public partial class CardDocumentId : UserControl
    {
        private DataRowView kartaMainRowView;
        private badanieDataSet.daty_badanDataTable dateTable;
        private KartaBadania _kartaBadaniaRef;

        public CardDocumentId()
        {
            InitializeComponent();
            // Each data context change retries filling the header. Nothing happens until the card
            // can supply both rows.
            DataContextChanged += (s, e) => SetParamsFromCard();
        }

        /// <summary>
        /// The card's karta_main row shown (the card's own when none is given).
        /// </summary>
        public DataRowView KartaMainRowView
        {
            get => kartaMainRowView;
            set { kartaMainRowView = value; SetParamsFromCard(); }
        }

        /// <summary>
        /// The study dates shown (the card's own when none are given).
        /// </summary>
        public badanieDataSet.daty_badanDataTable DateTable
        {
            get => dateTable;
            set { dateTable = value; SetParamsFromCard(); }
        }

        /// <summary>
        /// A header whose data context is a card takes its rows from it once both are there.
        /// </summary>
        private void SetParamsFromCard()
        {
            // Rows set explicitly win over the card's own rows. If either is still missing, this
            // returns silently, so SetParams never throws from this path.
            if (DataContext is KartaBadania karta && (kartaMainRowView ?? karta.KartaMainRowView) != null && (dateTable ?? karta.DatyBadan) != null)
                SetParams(karta, kartaMainRowView ?? karta.KartaMainRowView, dateTable ?? karta.DatyBadan);
        }

        public KartaBadania KartaBadaniaRef
        {
            get { return _kartaBadaniaRef; }
            set
            {
                // The setter does not store value itself; SetParams does. A null card fails when
                // its properties are read.
                SetParams(value, value.KartaMainRowView, value.DatyBadan);
            }
        }

        public void SetParams(KartaBadania kartaBadania, System.Data.DataRowView dbKartaMainRowView, badanieDataSet.daty_badanDataTable dbDatyBadan)
        {
            // Both a main row and a date table are required. With either one missing, the header
            // throws instead of showing partial data.
            if (dbKartaMainRowView == null || dbDatyBadan == null)
                throw new Exception("Wystąpił błąd przy próbie generowania nagłówka karty. Dane są niedostępne.");
            _kartaBadaniaRef = kartaBadania;
            // Only the row view is stored back. The dateTable field keeps its earlier value, which
            // may still be null and so fall back to the card.
            kartaMainRowView = dbKartaMainRowView;

            TextBoxImie.DataContext = this._kartaBadaniaRef.Badanie.BadanieRowView;
            TextBoxNazwisko.DataContext = this._kartaBadaniaRef.Badanie.BadanieRowView;
            TextBoxDataUr.DataContext = this._kartaBadaniaRef.Badanie.WiekMetryka;

            DatePickerGridBadania.ItemsSource = dbDatyBadan.DefaultView;

            // Create the binding for Users items value data
            Binding bind = new Binding("osoba_badajaca")
            {
                Mode = BindingMode.TwoWay,
                Source = dbKartaMainRowView
            };

            // TwoWay binding: text typed into the box is written back to the osoba_badajaca column
            // of the main row.
            TextBoxOsobBad.SetBinding(ExtendedTextBoxWithPopupNameOfUser.TextProperty, bind);
            TextBoxOsobBad.DataContext = dbKartaMainRowView;
            TextBoxOsobBad.DataView = _kartaBadaniaRef.Badanie.Users.DefaultView;
            // Each SetParams call adds one more subscription. After several calls, one selection
            // runs SetOperator once per subscription.
            TextBoxOsobBad.PropertyChanged += TextBoxOsobBad_PropertyChanged;

        }

        void TextBoxOsobBad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRowView")
            {
                // The casts assume the selected row comes from the Users view set as DataView, and
                // that the main row is a karta_main row.
                KartaBadania.SetOperator(this.KartaBadaniaRef, (bridazaDataSet.uzytkownicyRow)this.TextBoxOsobBad.SelectedRowView.Row, (badanieDataSet.karta_mainRow)this.KartaMainRowView.Row);
                this.TextBoxOsobBad.PopupIsOpen = false;
            }
        }

        public List<FrameworkElement> GetListOfSekcje()
        {
            return new List<FrameworkElement>() { Sekcja };
        }

        public DateTime? MinDateStudy { get { return DatePickerGridBadania.MinDateStudy; } set { DatePickerGridBadania.MinDateStudy = value; } }
        public DateTime? MaxDateStudy { get { return DatePickerGridBadania.MaxDateStudy; } set { DatePickerGridBadania.MaxDateStudy = value; } }
    }
}
