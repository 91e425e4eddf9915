/*
 * Builds the summary card, which gathers the results of the study's other cards onto printable
 * pages. On each show, PrepareDocument reads the items marked "+" from the card registered as
 * KZ-OW, collects wrong answers with comments from each card in _kartyOS, and lists the card
 * titles. The card keeps one row in karta_koze_p, linked by id_karty to the main card row.
 * CreateDBData creates that row, LoadCardFromBase fills it and SaveCardToBase writes it. CheckCard
 * builds the document if needed and then relies on CreateHelp for its verdict.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.StudyKOZE.v1.Basic;
using BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template;
using BridaZa.Documents.Views;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Services.Documents;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards
{
    class KartaBadaniaKOZEP : KartaBadania
    {
        /// <summary>
        /// Typed table from the study's dataset that holds this card's single row.
        /// </summary>
        badanieDataSet.karta_koze_pDataTable _tableKozeP;
        
        /// <summary>
        /// The card's data row. The summary section and its wnioski and postepowanie parts are
        /// bound to it.
        /// </summary>
        DataRowView _rowViewKozeP;

        private Dictionary<string, Documents.Studies.StudyKOZE.v1.View.KorpP_profil_poziom_wieku> _poziomyWiekowe;

        /// <summary>
        /// Template section that each CreateAndClearDocument call replaces with a new one.
        /// </summary>
        KSekcja_KOZEP _sekcja_koze_p;

        bool _hasError = false;

        public KartaBadaniaKOZEP(BadanieKOZE badanie) :
            base(badanie, "KZ-P", "Profil")
        {
            _tableKozeP = badanie.datasetBadanie.karta_koze_p;
            _poziomyWiekowe = new Dictionary<string, View.KorpP_profil_poziom_wieku>();
        }

        protected override string GetTitleShordCardCode()
        {
            return "KOZE‑P";
        }

        protected BadanieKOZE _badanieKOZE => (BadanieKOZE)Badanie;
        public override IBadanieContentModelView BeforeShowEvent()
        {
            // The summary needs the KZ-OW card; without it, a message is shown instead of the
            // document.
            if (_badanieKOZE._kozeOW == null)
            {
                return  new BCC_MessageBox("Nie można wyświetlić karty KOZE-P, zanim nie zostanie utworzona karta KOZE-OW.");
            }

            // The document is rebuilt on every show, so it reflects the current state of the other
            // cards.
            PrepareDocument();

            if(_hasError)
            {
                return BadanieContent;
            }

            return Dokument;
        }      

        /// <summary>
        /// Replaces Dokument with a new one that holds only the header, and creates a new template
        /// section bound to the row. PrepareDocument then fills this new section, since each call
        /// discards the previous one.
        /// </summary>
        private void CreateAndClearDocument()
        {
            Dokument = new KDokument(System.Windows.Controls.Orientation.Vertical);
            var header = new PageHeader(this, "PODSUMOWANIE")
            {
                PageCode = TitleShortCode,
            };

            // Podstawowy schemat strony
            Dokument.AddSekcje(new KSekcja(header, true));

            _sekcja_koze_p = new Template.KSekcja_KOZEP();
            _sekcja_koze_p.DataContextChanged += _sekcja_koze_p_DataContextChanged;
            _sekcja_koze_p.DataContext = _rowViewKozeP;

            _sekcja_koze_p.wnioski.DataContext = _rowViewKozeP;
            _sekcja_koze_p.postepowanie.DataContext = _rowViewKozeP;
            _sekcja_koze_p.DanePacjenta.Badanie = Badanie;
        }

        private void _sekcja_koze_p_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.ToString();
        }

        public override void PrepareDocument()
        {
            // Przygotowanie podstawy dokumentu
            // -----------------------------------------------
            
            base.PrepareDocument();

            string symbol = "";

            
            BadanieContent = null;

            CreateAndClearDocument();

            // Looks the card up by the code KZ-OW. The cast requires the card found under that
            // code to be a KartaBadaniaKOZEOW.
            var obszaryPrawidlowe = (KartaBadaniaKOZEOW)_badanieKOZE.FindKarta("KZ-OW");            

            if (obszaryPrawidlowe != null)
            { 
                _sekcja_koze_p.ObszaryPrawidlowe = obszaryPrawidlowe.GetCorrectProbe();
                symbol = obszaryPrawidlowe.Title;
            }

            var listaOS = new List<KORP_OS_AnswerDict>();
            // Titles are joined with ", " after the KZ-OW title. For example, titles X, Y and Z
            // give "X, Y, Z". Without a KZ-OW card, the list starts with the first title from
            // _kartyOS and has no leading comma.
            foreach (KartaBadaniaKOZEOS item in _badanieKOZE._kartyOS)
            {
                if (symbol.Length > 0)
                {
                    symbol += ", ";
                }

                symbol += item.Title;
                listaOS.Add(item.GetWrongProbeWithComment());
            }

            _sekcja_koze_p.ObszaryNieprawidlowe(listaOS);

            _sekcja_koze_p.txtSymboleKart.Text = symbol;

            _sekcja_koze_p.title.DataContext = this;
            _sekcja_koze_p.tbNrCertKORP.DataContext = KartaMainRowView;

            // The sections are added only after all data-dependent fields of the template have
            // been set.
            Dokument.AddSekcje(_sekcja_koze_p.GetListOfSection());

            Dokument.FooterCreator = FooterCreator;
            
            Dokument.CreatePages(false);
        }

        private void CreateBinding(TextBox txtBox, object source)
        {
            Binding myBinding = new Binding
            {
                Source = source,
                Path = new System.Windows.PropertyPath("Text"),
            };
            txtBox.SetBinding(TextBox.TextProperty, myBinding);
        }

        /// <summary>
        /// Dynamiczne tworzenie okna ootoczenia pomocy karty
        /// </summary>
        public override void CreateHelp()
        {
            // A positive AnalizujWyniki result adds nothing. A result of -1 (nothing marked) or -2
            // (no row) adds a critical error only while the study is in approval or the summary is
            // the current card. Nothing is added when the KZ-OW card does not exist.
            base.CreateHelp();
            if (_badanieKOZE._kozeOW == null)
            {
                return ; // Nie utworzona karta
            }

            if (_badanieKOZE._kozeOW.AnalizujWyniki() > 0)
            {
                // Można rozpocząć od QCWykonanie kart KOZE
                return ; 
            }
            else if (_badanieKOZE.IsInApproval || _badanieKOZE.CurrentKarta == _badanieKOZE._kozeP)
            {
                PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Error, "txtKOZEOWnotfill", null, KartaElementPomocyMode.CardWithContinue | KartaElementPomocyMode.RePrint, KartaPomocyEnumsPriority.Critical));
                return ;
            }
        }

        /// <summary>
        /// Adds this card's row on the first call, linked to the main row id. Returns true when
        /// either the base call or this method created a row.
        /// </summary>
        public override bool CreateDBData()
        {
            bool addRow;
            addRow = base.CreateDBData();
            if(_rowViewKozeP == null)
            {
                _rowViewKozeP = _tableKozeP.DefaultView.AddNew();
                _rowViewKozeP["id_karty"] = DbKartaMainRow["id"];
                _rowViewKozeP.EndEdit();
                addRow = true;
            }
            return addRow;
        }

        /// <summary>
        /// Loads this card's rows by the main card id; the first row of the filled table becomes
        /// the current one.
        /// </summary>
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (DbKartaMainRow != null)
            {
                var _tableAdapterManager = new karta_koze_pTableAdapter { Connection = this.Badanie.MainWindowRef.ConnectionProvider.GetConnection() };
                _tableAdapterManager.FillByIdKarty(_tableKozeP, (int)DbKartaMainRow["id"]);

                if (_tableKozeP.Count > 0)
                {
                    _rowViewKozeP = _tableKozeP.DefaultView[0];
                }
            }
        }

        /// <summary>
        /// Update writes all pending changes of the table, including a deletion made by Remove.
        /// </summary>
        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            if (DbKartaMainRow != null && _rowViewKozeP != null)
            {
                var _tableAdapterManager = new karta_koze_pTableAdapter { Connection = this.Badanie.MainWindowRef.ConnectionProvider.GetConnection() };
                _tableAdapterManager.Update(_tableKozeP);
            }
        }

        /// <summary>
        /// The row is only marked deleted here; it leaves the database on the next SaveCardToBase.
        /// </summary>
        public override void Remove()
        {
            if (_rowViewKozeP != null)
            {
                _rowViewKozeP.Delete();
                _rowViewKozeP = null;
            }

            base.Remove();
        }

        /// <summary>
        /// Automatyczna Ocena Prawidłowości karty
        /// </summary>
        /// <returns>Wynik oceny</returns>
        public override bool CheckCard()
        {
            // Tworzy dokument Podsumowanie karty
            if (Dokument == null)
            {
                PrepareDocument();
            }

            // 1. Weryfikacja błedów w karcie.
            CreateHelp();

            // The card passes when the help built by CreateHelp holds no validation errors.
            return PomocDoKarty.GetValidationError().Count == 0; // Weryfikacja błędów
        }

        public override void UpdateViewControl()
        {
            base.UpdateViewControl();
        }
    }
}
