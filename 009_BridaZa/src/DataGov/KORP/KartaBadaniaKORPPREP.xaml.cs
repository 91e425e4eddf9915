/*
 * Runs the KORP-PRE/P summary card: its own karta_main row, loaded and saved by the base class,
 * plus one linked row in karta_korp_pre_p. On the standard KORP path, BeforeShowEvent shows the
 * same read-only, activation or new-card prompts as the A-G card. Otherwise it builds the document
 * and calls RefreshWyniki, which copies each letter's highest level from the A-G card into the
 * results control. Clicking a result writes a level back into the matching A-G row through
 * Wyniki_OnWynikiClick, after confirmation when that row holds other data.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Common;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.DataGov.BadanieContent;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Documents.Views.Cards;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.MainContentGov.Badania;
using BridaZa.ElementySystemu;
using System.Data;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.General.Documents;


namespace BridaZa.DataGov.KORP
{
    using BadanieKORP = BridaZa.DataGov.KORP.Version.BadanieKORP;
    internal class KartaBadaniaKORPPREP : KartaBadania
    {
        private badanieDataSet.karta_korp_pre_pDataTable _tablePREP = null;

        /// <summary>
        /// The single PREP row. LoadCardFromBase finds it by id_karty, and PrepareDocument creates
        /// it when none was found.
        /// </summary>
        private DataRowView _rowViewPREP = null;

        /// <summary>
        /// The results control taken from the section in PrepareDocument. RefreshWyniki needs it,
        /// so PrepareDocument has to run first.
        /// </summary>
        private KORP_PRE_P_Wyniki _ucWyniki;

        KSekcja_KORP_PRE_P _korpprep = null;

        /// <summary>
        /// A help entry shown when some letter has no sub-card. BeforeShowEvent removes it first,
        /// and only RefreshWyniki adds it back.
        /// </summary>
        private KartaElementPomocy _podpowiedz_InfoND = null;

        public KartaBadaniaKORPPREP(BadanieKORP badanie) :
            base(badanie, "KP-PRE/P", "KORP-PRE/P", 0)
        {
            this._tablePREP = badanie.datasetBadanie.karta_korp_pre_p;
        }

        protected BadanieKORP _badanieKORP
        {
            get { return (BadanieKORP)this.Badanie; }
        }


        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (_podpowiedz_InfoND != null)
                PomocDoKarty.Remove(_podpowiedz_InfoND);

            if (_badanieKORP.GetWybranaSciezka() == BadanieKORPSciezka.SciezkaKORP)
            {


                // Unlike the A-G card, the message text is chosen by BadanieState being
                // ZatwierdzoneZakonczone, not by the IsNotWToku flag.
                if ((IsReadOnly & DocumentOpenStatus.PreviewOrNotWToku) != 0)
                    if (Badanie.BadanieState == BadanieStatus.ZatwierdzoneZakonczone)
                        return new BCC_MessageBox(Application.Current.FindResource("txtBadanieDoOdczytu").ToString());
                    else
                        return new BCC_MessageBox(Application.Current.FindResource("txtKartaNieBralaUdzialu").ToString());

                bool bSaKartyKorpAiC = true;

                foreach (KartaBadania kb in _badanieKORP.PrepareCardsListForAnalysis())
                {
                    if (kb is KartaBadaniaKORPA || kb is KartaBadaniaKORPC)
                    {
                        _badanieKORP.AnalysisCards();
                        if ((_badanieKORP.AnalysisCardResult & Elementy.Constans.KORP_AnalysisResult.OnlyKorpPRE) == Elementy.Constans.KORP_AnalysisResult.OnlyKorpPRE)
                        {
                            bSaKartyKorpAiC = false;
                            break;
                        }
                    }
                }

                if (bSaKartyKorpAiC)
                {
                    BCC_Uaktywnienie bccUaktywnienie = new BCC_Uaktywnienie()
                    { MainTextTitle = "Uaktywnienie ścieżki KORP-PRE", AttentionText = KartaBadaniaKORPPREAG.UakSciezkaPRE };

                    bccUaktywnienie.btUaktywnijSciezke.Click += new RoutedEventHandler(btUaktywnijSciezkeKORPPREAG_Click);
                    BadanieContent = bccUaktywnienie;
                    Dokument = null;
                }
                else
                {
                    BCC_NowaKarta bccNowaKarta = new BCC_NowaKarta(Badanie);

                    if (_badanieKORP.LastAnalysisCardTitle != null && _badanieKORP.LastAnalysisCardTitle.Length > 0)
                        bccNowaKarta.LastAnalysisCardName = _badanieKORP.LastAnalysisCardTitle;

                    bccNowaKarta.TitleText = "Wyniki zawarte w karcie KORP-P sugerują wygenerowanie dodatkowej karty KORP-PRE.";
                    bccNowaKarta.ButtonText = "Wygeneruj KORP-PRE";
                    bccNowaKarta.btWygenerujKORPC.Click += _badanieKORP.TaskUaktywnijSciezkeKORP_I_KORP_PRE;
                    BadanieContent = bccNowaKarta;

                }
            }
            else
            {
                // PrepareDocument is called on every visit, because it refreshes exttbxWybor even
                // when the document already exists.
                PrepareDocument();
                RefreshWyniki();
                BadanieContent = Dokument;
            }
            return BadanieContent;
        }

        void btUaktywnijSciezkeKORPPREAG_Click(object sender, RoutedEventArgs e)
        {
            BCC_UaktywnieniePytanie bccUaktywniniePytanie = new
                BCC_UaktywnieniePytanie()
                { MainTextTitle = KartaBadaniaKORPPREAG.UakSciezkaPytaniePRE, AttentionText = KartaBadaniaKORPPREAG.UakSciezkaPRE };

            bccUaktywniniePytanie.btTAK.Click += new RoutedEventHandler(btTAK_Click);
            bccUaktywniniePytanie.btNIE.Click += new RoutedEventHandler(btNIE_Click);

            BadanieContent = bccUaktywniniePytanie;
            Badanie.ChangeBadanieContent(BadanieContent);
        }

        void btTAK_Click(object sender, RoutedEventArgs e)
        {
            _badanieKORP.TaskUaktywnijSciezkeKORP_PRE();
        }

        void btNIE_Click(object sender, RoutedEventArgs e)
        {
            Badanie.RefreshCurrentKartaBadania();
        }


        /// <summary>
        /// Letters 1..7 each get a level from the A-G card, or -1 when that letter's slot does not
        /// exist. For example, with only A existing and P3 marked: 1 gets 3, 2..7 get -1, and the
        /// help entry is shown. The help entry is created once and reused on later calls.
        /// </summary>
        public void RefreshWyniki()
        {
            int poziomInt;

            bool bBrakSfer = false;
            KartaBadaniaKORPPREAG kartaKORPPREAG = _badanieKORP.GetKartaBadaniaKORP_PRE_AG();
            for (int i = 1; i <= 7; ++i)
            {
                if (kartaKORPPREAG.CzySferaDostepna(i))
                    poziomInt = kartaKORPPREAG.ZnajdzNajwyzszyPoziomI(i);
                else
                {
                    poziomInt = -1;
                    bBrakSfer = true;
                }

                _ucWyniki.UstawPoziom(i, poziomInt);
            }
            if (bBrakSfer)
            {
                if (_podpowiedz_InfoND != null)
                {
                    PomocDoKarty.Add(_podpowiedz_InfoND);
                }
                else
                {
                    _podpowiedz_InfoND =
                       new KartaElementPomocy(KartaElementPomocyTyp.Normal, "txtKORP-PRE-P_InfoND", null, KartaElementPomocyMode.Default, KartaPomocyEnumsPriority.normal);
                    PomocDoKarty.Add(_podpowiedz_InfoND);
                }
            }
        }

        /// <summary>
        /// e.Kolumna is the 1-based letter. When that letter's A-G row holds anything besides a
        /// single "+", the user is asked first: No sets e.Cancel and writes nothing. Otherwise that
        /// row is cleared and only the clicked level is marked.
        /// </summary>
        public void Wyniki_OnWynikiClick(object sender, KORPPREP_WynikiClickEventArgs e)
        {
            KartaBadaniaKORPPREAG kartaKORPPREAG = _badanieKORP.GetKartaBadaniaKORP_PRE_AG();
            int sferaInt = e.Kolumna;


            if (kartaKORPPREAG.SprawdzCzySaInneDaneNizJedenPlus(sferaInt))
            {
                if (System.Windows.MessageBox.Show(
                    "Dane ustawione w karcie " + kartaKORPPREAG.PodajIdentyfikatorKartyAG(sferaInt) + " zostaną nadpisane!\n\nKontynuować?",
                    "Pytanie", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) != System.Windows.MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            kartaKORPPREAG.UstawNajwyzszyPoziom(sferaInt, e.PoziomWieku);
        }


        /// <summary>
        /// Assigned as the document's FooterCreator; each call returns a new footer with a fixed
        /// page code.
        /// </summary>
        private FrameworkElement FooterCreator()
        {
            return new PageFooter() { PageCode = "KORP-PRE-P", Margin = new Thickness(0, 5, 0, 0) };
        }


        public override void PrepareDocument()
        {
            // The choice text is updated even when the early return below skips the rebuild.
            if (_korpprep != null)
            {
                _korpprep.exttbxWybor.Text = _badanieKORP.GetNameForCardAfterPre();
            }
            if (Dokument != null)
                return;

            base.PrepareDocument();

            // Needs dbKartaMainRow, which base.PrepareDocument sets up, to link the new row's
            // id_karty.
            if (_rowViewPREP == null)
            {
                this._rowViewPREP = this._tablePREP.DefaultView.AddNew();
                this._rowViewPREP["id_karty"] = this.dbKartaMainRow.id;
                this._rowViewPREP.EndEdit();
            }

            KDokument doc = new KDokument();
            _korpprep = new KSekcja_KORP_PRE_P();
            _korpprep.sekcjaHeader.docId.Text = this.Badanie.CurrentBadanieRow.ordinal_study_number;
            _korpprep.exttbxWybor.Text = _badanieKORP.GetNameForCardAfterPre();

            this.BaseObject = _korpprep;

            _korpprep.Metryka.Badanie = Badanie;
            _korpprep.Dane.DataContext = Badanie.BadanieRowView;

            _korpprep.TextBoxOsobBad.DataView = Badanie.Users.DefaultView;
            _korpprep.TextBoxOsobBad.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextBoxOsobBad_PropertyChanged);

            // Binds the section both to the PREP row and to the card's main row.
            _korpprep.CreateBinding(this._rowViewPREP, this.KartaMainRowView);

            this._ucWyniki = this._korpprep.ucWyniki;
            this._ucWyniki.OnWynikiClick += this.Wyniki_OnWynikiClick;

            doc.AddSekcje(_korpprep.GetListOfSekcje());

            doc.FooterCreator = FooterCreator;
            doc.CreatePages(false);

            this.Dokument = doc;



        }

        /// <summary>
        /// Choosing a person in the lookup box sets that row as operator and closes its popup;
        /// other property changes are ignored.
        /// </summary>
        void TextBoxOsobBad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRowView")
            {
                SetOperator(_korpprep.TextBoxOsobBad.SelectedRowView);
                _korpprep.TextBoxOsobBad.PopupIsOpen = false;
            }
        }


        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();


            // Without a main row nothing is read. If no row is found, _rowViewPREP stays null
            // until PrepareDocument creates one.
            if (dbKartaMainRow != null)
            {
                new karta_korp_pre_pTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() }.FillByIdKarty(_tablePREP, this.dbKartaMainRow.id);
                this._rowViewPREP = WPFCommonFunctions.FindRowViewF(this._tablePREP.DefaultView, "id_karty", this.dbKartaMainRow.id);
            }
        }

        public override void SaveCardToBase()
        {
            // The base data is saved first, then every pending change of the shared
            // karta_korp_pre_p table is pushed in one Update.
            base.SaveCardToBase();


            new karta_korp_pre_pTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() }.Update(this._tablePREP);
        }

        /// <summary>
        /// Control references are dropped so a later PrepareDocument builds new ones. A detached
        /// row is skipped because it belongs to no table's Rows collection.
        /// </summary>
        public override void Delete()
        {
            this._ucWyniki = null;
            _korpprep = null;
            if (this._rowViewPREP != null)
            {
                if (this._rowViewPREP.Row.RowState != DataRowState.Detached)
                    this._rowViewPREP.Row.Table.Rows.Remove(this._rowViewPREP.Row);

                this._rowViewPREP = null;
            }

            base.Delete();
        }

    }
}
