/*
 * Header section of a study card that shows the patient's first and last name, the creation date,
 * the age and the examining person. SetParams binds the names to the study's row view and the date
 * and age to WiekMetryka. It binds the examiner two-way to the osoba_badajaca column of the card's
 * main row. It also hooks the examiner picker so that choosing a user records that user as the
 * card's operator. Setting KartaBadaniaRef calls SetParams with the card's own main row view.
 */
using CSharpClasses.Controls;
using DalbeBex.Controls.Visual.TreeHelper;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.bridazaDataSetTableAdapters;
using BridaZa.MainContentGov.Badania;
using BridaZa.Documents;
using BridaZa.Documents.General;
using DalbeBex.Content.Documents;
using BridaZa.Resources.Lang;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.DataGov.General.Sekcje
{
    /// <summary>
    /// Interaction logic for CardDocumentIdExt.xaml
    /// </summary>
    public partial class CardDocumentIdExt : UserControl
    {

        public CardDocumentIdExt()
        {
            InitializeComponent();
        }

        System.Data.DataRowView KartaMainRowView;
        KartaBadania _kartaBadaniaRef;
        public KartaBadania KartaBadaniaRef 
        { 
            set
            {
                // The value must not be null, because its KartaMainRowView is read before
                // SetParams runs.
                SetParams(value, value.KartaMainRowView);
            }
            get
            {
                return _kartaBadaniaRef;
            }
        }

        public void SetParams(KartaBadania kartaBadania, System.Data.DataRowView dbKartaMainRowView)
        {
            // Throws before any field or binding is changed, so a failed call leaves the previous
            // setup in place.
            if (dbKartaMainRowView == null)
            {
                throw new Exception("Wystąpił błąd przy próbie generowania nagłówka karty. Dane są niedostępne.");
            }
            _kartaBadaniaRef = kartaBadania;

            KartaMainRowView = dbKartaMainRowView;
            TextBoxImie.DataContext = _kartaBadaniaRef.Badanie.BadanieRowView;
            TextBoxNazwisko.DataContext = _kartaBadaniaRef.Badanie.BadanieRowView;

            TextBoxDataStworzenia.DataContext = _kartaBadaniaRef.Badanie.WiekMetryka;
            TextBoxWiek.DataContext = _kartaBadaniaRef.Badanie.WiekMetryka;

            Binding b = new Binding("osoba_badajaca") { Mode = BindingMode.TwoWay, Source = dbKartaMainRowView };
            TextBoxOsobBad.SetBinding(ExtendedTextBoxWithPopupNameOfUser.TextProperty, b);
            TextBoxOsobBad.DataContext = dbKartaMainRowView;
            // The picker offers rows from the study's Users table.
            TextBoxOsobBad.DataView = _kartaBadaniaRef.Badanie.Users.DefaultView;
            TextBoxOsobBad.PropertyChanged += new PropertyChangedEventHandler(TextBoxOsobBad_PropertyChanged);
        }

        void TextBoxOsobBad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a completed selection updates the operator; other property changes are ignored,
            // and the popup closes afterwards.
            if (e.PropertyName == "SelectedRowView")
            {
                KartaBadania.SetOperator(KartaBadaniaRef, (bridazaDataSet.uzytkownicyRow)TextBoxOsobBad.SelectedRowView.Row, (badanieDataSet.karta_mainRow)KartaMainRowView.Row);
                TextBoxOsobBad.PopupIsOpen = false;
            }
        }

        public KSekcja GetSekcja()
        {
            // Wraps the Sekcja element for document layout with automatic top and bottom borders
            // set to 2.
            return new KSekcja(Sekcja)
            {
                OptionsAutoTopBorder = 2,
                OptionsAutoBottomBorder = 2,
            };
        }
    }
}
