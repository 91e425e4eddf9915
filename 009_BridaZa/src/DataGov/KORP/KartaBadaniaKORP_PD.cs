/*
 * Builds the KORP-PD card from one row of the karta_korp_pd table. While that row does not exist,
 * BeforeShowEvent checks the study's analysis result and returns either a message or a new-card
 * screen with a generate button. Clicking that button runs PrepareDocument. PrepareDocument adds a
 * row linked to the main card row and seeds it through PrepareKORPPD, using sphere texts from the
 * therapy-plan dictionary and summary fields copied from the KORP-P card. It then builds document
 * sections bound to that row. LoadCardFromBase restores an existing row, SaveCardToBase writes the
 * table back, and Delete drops the row. Whether _rowViewPD is null decides IsGenetated, the title
 * and whether PrepareDocument seeds data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using BridaZa.MainContentGov.Badania;
using BridaZa.badanieDataSetTableAdapters;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Documents.Views.Cards;
using BridaZa.MainContentGov.Badania.Enums;
using BridaZa.DataGov.BadanieContent;
using BridaZa.MainContentGov.Ustawienia.UstPlanTerapii;
using CSharpClasses.Common;
using BridaZa.DataGov.KORP.Elementy.Constans;
using System.Windows.Data;
using System.ComponentModel;
using BridaZa.MainContentGov.Ustawienia.UstPlanTerapii.Enums;

namespace BridaZa.DataGov.KORP
{
    /// <summary>
    /// Karta KORP-PD wypełniana po przetwarzaniu KORP-P lub KORPC-PRE
    /// </summary>
    class KartaBadaniaKORP_PD : KartaBadania
    {
        /// <summary>
        /// Row backing this card. Null means nothing has been generated or loaded, or Delete has
        /// cleared it.
        /// </summary>
        private DataRowView _rowViewPD;
        /// <summary>
        /// Header section of the current document, kept so the certificate and examiner handlers
        /// can reach its controls. Delete sets it to null.
        /// </summary>
        private KSekcja_KORP_PD _sekcja_korp_pd;

        /// <summary>
        /// Title used once the card is generated or the study is no longer in progress. It is also
        /// the footer's page code.
        /// </summary>
        public const string KORP_PD = "KORP-PD";
        /// <summary>
        /// Title shown while the card can still be generated.
        /// </summary>
        public const string GENERUJ_KORP_PD = "Generuj KORP-PD";

        public KartaBadaniaKORP_PD(BadanieKORP badanie)
            : base(badanie, "KP-PD", KORP_PD, 0)
        {

        }

        /// <summary>
        /// Base call first, then a one-item context menu is attached to the tab so the user can
        /// regenerate the card.
        /// </summary>
        internal override void SetTabRef(CSharpClasses.Controls.TabsListTab tab)
        {
            base.SetTabRef(tab);
            ContextMenu contextmenu = new ContextMenu();
            MenuItem mi = new MenuItem();
            mi.Header = "Wygeneruj jeszcze raz";
            mi.Click += Mi_Click;
            contextmenu.Items.Add(mi);
            tab.ContextMenu = contextmenu;
        }

        /// <summary>
        /// The confirmation defaults to No. Delete must come before PrepareDocument: it nulls
        /// _rowViewPD, so PrepareDocument adds and seeds a fresh row instead of rebuilding from the
        /// edited one.
        /// </summary>
        private void Mi_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Czy chcesz na nowo wygenerować KORP-PD?", "Usuwanie karty KORP-PD", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                //usunąć kartę zapisaną w bazie
                Delete();
                //wygenerowanć nową kartę
                PrepareDocument();
                //podmienić zawartość po prawej stronie na nową wygenerowaną kartę
                Badanie.RefreshCurrentKartaBadania();
            }
        }


        protected BadanieKORP _badanieKORP
        {
            get
            {
                return (BadanieKORP)Badanie;
            }
        }


        /// <summary>
        /// AnalysisCards runs first so that AnalysisCardResult and LastAnalysisCardTitle are
        /// current for the checks below.
        /// </summary>
        public override IBadanieContent BeforeShowEvent()
        {
            Badanie.AnalysisCards();
            if (!IsGenetated)
            {
                // If any bit of PreviewOrNotWToku is set, a message is shown instead of the
                // generate screen. The IsNotWToku bit selects the finished-study text over the
                // read-only one.
                if ((IsReadOnly & CardState.PreviewOrNotWToku) > 0)
                {
                    if ((IsReadOnly & CardState.IsNotWToku) > 0)
                        return new BCC_MessageBox(Application.Current.FindResource("txtBadanieZakonczoneKORPPD").ToString());
                    else
                        return new BCC_MessageBox(Application.Current.FindResource("txtBadanieDoOdczytu").ToString());
                }
                BCC_MessageBox resultBeforeShowEvent = null;
                // Results not handled here leave resultBeforeShowEvent null and fall through to
                // the generate screen.
                switch (_badanieKORP.AnalysisCardResult)
                {
                    case KORP_AnalysisResult.None:
                    case KORP_AnalysisResult.NoCard:
                        resultBeforeShowEvent = new BCC_MessageBox("Przed wygenerowaniem nowej karty KORP‑PD należy stworzyć kartę KORP-A lub KORP‑PRE.");
                        break;
                    case KORP_AnalysisResult.NeedFillRealm:
                        resultBeforeShowEvent = new BCC_MessageBox("Nie można wygenerować karty KORP‑PD, ze względu na niedokończone badanie.");
                        break;
                    case KORP_AnalysisResult.NeedEndFillStudy:
                        resultBeforeShowEvent = new BCC_MessageBox("Nie można wygenerować nowej karty, jeżeli istniejąca karta " + _badanieKORP.LastAnalysisCardTitle + " nie jest w poprawnie wypełniona.");
                        break;
                    case KORP_AnalysisResult.OnlyKorpPRE:
                    case KORP_AnalysisResult.KorpCandKorpPRE:
                        resultBeforeShowEvent = new BCC_MessageBox("Karta KORP‑PD wymaga utworzenia wpierw karty KORP‑PRE.");
                        break;
                    case KORP_AnalysisResult.OnlyKorpC:
                        resultBeforeShowEvent = new BCC_MessageBox("Karta KORP‑PD wymaga wypełnienia nowej karty KORP‑C.");
                        break;
                    case KORP_AnalysisResult.NoFill:
                        resultBeforeShowEvent = new BCC_MessageBox("Karta badania " + _badanieKORP.LastAnalysisCardTitle + " jest pusta.");
                        break;
                }
                if (resultBeforeShowEvent != null)
                    return resultBeforeShowEvent;

                //przygotować kartę do utworzenia nowego KORP-PD
                BCC_NowaKarta nowaKarta = new BCC_NowaKarta(Badanie);
                nowaKarta.LastAnalysisCardName = _badanieKORP.LastAnalysisCardTitle;
                nowaKarta.TitleText = "Badanie zostało wypełnione i można teraz wygenerować kartę KORP-PD";
                nowaKarta.ButtonText = "Wygeneruj KORP-PD";
                // The shared new-card control's button is wired to the KORP-PD handler here.
                nowaKarta.btWygenerujKORPC.Click += btWygenerujKORPPD_Click;
                return nowaKarta as IBadanieContent;
            }
            // Once a row exists, the document is built lazily, so a card loaded from the database
            // gets its document on its first show.
            if (Dokument == null)
                PrepareDocument();
            BadanieContent = Dokument;
            return Dokument;
        }

        /// <summary>
        /// Drops the row. While the study is in progress, the title then switches back to
        /// GENERUJ_KORP_PD.
        /// </summary>
        public void ResetujPD()
        {
            Delete();
            UpdateTitle();
        }

        /// <summary>
        /// After PrepareDocument, IsGenetated is true, so the refresh makes BeforeShowEvent return
        /// the new Dokument instead of the generate screen.
        /// </summary>
        private void btWygenerujKORPPD_Click(object sender, RoutedEventArgs e)
        {
            _badanieKORP.SetCanEditForAnalysisCards();
            PrepareDocument();
            Badanie.RefreshCurrentKartaBadania();
        }

        /// <summary>
        /// Copies the signed-in user's KORP certificate number into the header box when it loads.
        /// The null check covers the box loading after Delete has cleared the section.
        /// </summary>
        private void tbNrCertKORP_Loaded(object sender, RoutedEventArgs e)
        {
            if (_sekcja_korp_pd != null)
            {
                _sekcja_korp_pd.tbNrCertKORP.Text = _badanieKORP.MainWindowRef.Session.UserAuthenticationViewModel.UserPrincipal.Identity.CertyfikatKORP;
            }
        }

        /// <summary>
        /// Reacts only to SelectedRowView. It passes the picked user row to SetOperator and closes
        /// the picker popup.
        /// </summary>
        private void TextBoxOsobBad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRowView")
            {
                SetOperator(_sekcja_korp_pd.TextBoxOsobBad.SelectedRowView);
                _sekcja_korp_pd.TextBoxOsobBad.PopupIsOpen = false;
            }
        }

        /// <summary>
        /// Given to Dokument as its footer factory. Each footer carries page code KORP-PD and a top
        /// margin of 5.
        /// </summary>
        private FrameworkElement FooterCreator()
        {
            //przygotować dynamiczny banel footer do wyświetlenia tekstu 
            PageFooter footer = new PageFooter();
            footer.PageCode = KORP_PD;
            footer.Margin = new Thickness(0,5,0,0);
            return footer;
        }

        /// <summary>
        /// Czy PD został wygenerowany
        /// </summary>
        public bool IsGenetated
        {
            get
            {
                // True for a row created here as well as one loaded by LoadCardFromBase.
                return _rowViewPD != null;
            }
        }

        /// <summary>
        /// Preparowanie danych po zmianach state badania lub dla karty reklasyfikacji
        /// </summary>
        public override void PrepareDocument()
        {
            base.PrepareDocument();
            // Seeding happens only for a new row. Rebuilding the document over an existing row
            // keeps the user's edited texts.
            if (_rowViewPD == null)
            {
                _rowViewPD = Badanie.datasetBadanie.karta_korp_pd.DefaultView.AddNew();
                _rowViewPD["id_karta_main"] = dbKartaMainRow.id;
                // EndEdit commits the new row to the table before PrepareKORPPD writes its fields.
                _rowViewPD.EndEdit();
                PrepareKORPPD();
            }
            // A new document and header section are created on every call, and handlers are
            // attached to these new controls.
            Dokument = new KDokument();

            _sekcja_korp_pd = new KSekcja_KORP_PD();
            _sekcja_korp_pd.tbNrCertKORP.Loaded += tbNrCertKORP_Loaded;
            _sekcja_korp_pd.sekcjaHeader.docId.Text = Badanie.CurrentBadanieRow.ordinal_study_number;

            // Patient names bind to the study row. The examiner picker binds to the main card row
            // and lists rows from the Users view.
            _sekcja_korp_pd.tbImieBadanego.DataContext = Badanie.BadanieRowView;
            _sekcja_korp_pd.tbNazwiskoBadanego.DataContext = Badanie.BadanieRowView;

            _sekcja_korp_pd.superDatePicker.ItemsSource = DatyBadan.DefaultView;
            _sekcja_korp_pd.TextBoxOsobBad.DataContext = KartaMainRowView;
            _sekcja_korp_pd.TextBoxOsobBad.DataView = Badanie.Users.DefaultView;
            _sekcja_korp_pd.TextBoxOsobBad.PropertyChanged += TextBoxOsobBad_PropertyChanged;
            

            Dokument.AddSekcje(new KSekcja(_sekcja_korp_pd, true));
            //foreach analysis sfera
            for (char c = 'A'; c <= 'G'; c++)
            {
                // Spheres A to G get sections only when their _text_pw column was filled.
                // PreparePDDlaPojedynczegoPW skips a sphere whose ability is null, so for example
                // a null result for 'C' leaves C out of the document.
                if (_rowViewPD[c + "_text_pw"] is System.DBNull) continue;
                KORP_PD_Header controlHeader = new KORP_PD_Header(c);
                KORP_PD_Sfera controlPDSfera = new KORP_PD_Sfera(c);
                CreateBindindingOnSfera(c, controlPDSfera, controlHeader);
                // controlPDSfera is declared inside the loop, so each header's button regenerates
                // its own sphere.
                controlHeader.btRegenerate.Click += (a,b) => { ClickOnRegenerate(controlPDSfera); };

                // The header section has OptionsConnectNext set and is added directly before its
                // sphere's text section.
                KSekcja section = new KSekcja(controlHeader.mainControl, true) { OptionsConnectNext = true };
                Dokument.AddSekcje(section);
                Dokument.AddSekcje(new KSekcja(controlPDSfera.mainControl, true));
            }
            KSekcja_KORP_P_Podsumowanie ksekp = new KSekcja_KORP_P_Podsumowanie(true);
            ksekp.CreatePreBinding(_rowViewPD);
            // All seven summary buttons share one handler, which reads the target column from the
            // clicked button's Tag.
            ksekp.btRegenerate_swr.Click += KORPPPod_btRegenerate_Click;
            ksekp.btRegenerate_spr.Click += KORPPPod_btRegenerate_Click;
            ksekp.btRegenerate_sorlf.Click += KORPPPod_btRegenerate_Click;
            ksekp.btRegenerate_sorsf.Click += KORPPPod_btRegenerate_Click;
            ksekp.btRegenerate_nr.Click += KORPPPod_btRegenerate_Click;
            ksekp.btRegenerate_wn1.Click += KORPPPod_btRegenerate_Click;
            ksekp.btRegenerate_wn2.Click += KORPPPod_btRegenerate_Click;
            Dokument.AddSekcje(ksekp.GetListOfSekcje());


            // The footer factory is assigned before CreatePages lays out the pages.
            Dokument.FooterCreator = FooterCreator;
            Dokument.CreatePages();
            //zaktualizować title karty
            UpdateTitle();
        }

        private void CreateBindindingOnSfera(char sfera, KORP_PD_Sfera controlPDSfera, KORP_PD_Header controlHeader)
        {
            // The level text is one-way, because only regeneration changes it. The sphere
            // description is two-way, so user edits are stored in the sphere's _opis column.
            WPFCommonFunctions.CreateBinding(controlHeader.tbPDJakiPW, TextBlock.TextProperty, sfera + "_text_pw", _rowViewPD, BindingMode.OneWay);
            WPFCommonFunctions.CreateBinding(controlPDSfera.mainControl, TextBox.TextProperty, sfera + "_opis", _rowViewPD, BindingMode.TwoWay);
        }



        /// <summary>
        /// After confirmation, copies one column back from KORP-P. For example, a button tagged
        /// "swr" restores swr. Nothing changes when KORP-P has no row.
        /// </summary>
        private void KORPPPod_btRegenerate_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Czy na pewno chcesz przywrócić pierwotny tekst?", "Podsumowanie diagnozy", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                var korp_p = _badanieKORP.GetKartaBadaniaKORP_P();
                if (korp_p.RovViewKorpP != null)
                {
                    string tag = ((Button)sender).Tag as string;
                    _rowViewPD[tag] = korp_p.RovViewKorpP[tag];
                }
            }
        }

        private void ClickOnRegenerate(KORP_PD_Sfera ctrlSfera)
        {
            if (MessageBox.Show("Czy na pewno chcesz przywrócić pierwotny tekst dla tej sfery?", "Podsumowanie diagnozy", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // Overwrites both _text_pw and _opis of that sphere, discarding the user's edits
                // to the description.
                PreparePDOpisSfer(ctrlSfera.Sfera);
            }
        }


        /// <summary>
        /// Przygotowanie wstępnych danych do KORP-PD
        /// </summary>
        public void PrepareKORPPD()
        {
            // Fills all spheres, then copies the seven summary columns from KORP-P. If KORP-P has
            // no row, those columns keep their current values.
            if (_rowViewPD == null) return;
            PreparePDOpisSfer();

            KartaBadaniaKORPP korp_p = _badanieKORP.GetKartaBadaniaKORP_P();
            if (korp_p.RovViewKorpP != null)
            {
                _rowViewPD["swr"] = korp_p.RovViewKorpP["swr"];
                _rowViewPD["spr"] = korp_p.RovViewKorpP["spr"];
                _rowViewPD["sorlf"] = korp_p.RovViewKorpP["sorlf"];
                _rowViewPD["sorsf"] = korp_p.RovViewKorpP["sorsf"];
                _rowViewPD["nr"] = korp_p.RovViewKorpP["nr"];
                _rowViewPD["wn1"] = korp_p.RovViewKorpP["wn1"];
                _rowViewPD["wn2"] = korp_p.RovViewKorpP["wn2"];
            }
        }

        /// <summary>
        /// The default 'x' means every sphere from A to G. Any other character regenerates just
        /// that sphere. The dictionary is loaded on each call.
        /// </summary>
        public void PreparePDOpisSfer(char sfera = 'x')
        {
            if (_rowViewPD == null) return;
            DBPlanTerapii slownik = new DBPlanTerapii();
            slownik.LoadSlownik();
            if (sfera != 'x')
            {
                PreparePDDlaPojedynczegoPW(slownik, _rowViewPD, _badanieKORP.GetAgeForResult(sfera));
            }
            else
            {
                for (char c = 'A'; c <= 'G'; c++)
                {
                    PreparePDDlaPojedynczegoPW(slownik, _rowViewPD, _badanieKORP.GetAgeForResult(c));
                }
            }
        }

        /// <summary>
        /// The ability's age string becomes a numeric level, which together with the sphere selects
        /// the texts. Items 1 to 6 are sorted by GetResultPositiveAt into a positive and a negative
        /// list.
        /// </summary>
        public static void PreparePDDlaPojedynczegoPW(DBPlanTerapii slownik, DataRowView rowvPD, KorpAbility ability)
        {
            if (ability == null) return;
            char sfera = ability.Sfera;
            // A null ability returns at the check above and leaves the row untouched.
            int poziom = PoziomWiekowyKORP.ConvertStringToInt(ability.Age);
            var ost = slownik.GetTekstyPDSferaPW(sfera, poziom);
            rowvPD[sfera + "_text_pw"] = ost.PDJakiPW;

            
            string sWynik = "";
            string sWynikNeg = "";
            // Worked example: items 1 and 3 positive, the rest negative. The result is the
            // positive header, then " - t1,\n - t3.\n", a blank line, the negative header, then "
            // - t2,\n - t4,\n - t5,\n - t6.\n".
            for (int i = 0; i < 6; i++)
            {
                if (ability.GetResultPositiveAt(i + 1))
                {
                    if (sWynik != "")
                        sWynik += ",\n";
                    sWynik += " - " + ost.odpPN[i].Trim();
                }
                else
                {
                    if (sWynikNeg != "")
                        sWynikNeg += ",\n";
                    sWynikNeg += " - " + ost.odpPN[i].Trim();
                }
            }
            //tekst
            string textSfery = "";
            if (sWynik != "")
            {
                textSfery += ost.ust6A_TekstPDPozytywny.Trim() + "\n";
                textSfery += sWynik + ".\n";
            }

            if (sWynikNeg != "")
            {
                // The blank line separating the blocks appears only when a positive block precedes
                // the negative one.
                if (textSfery != "")
                    textSfery += "\n";
                textSfery += ost.ust6B_TekstPDNegatywny.Trim() + "\n";
                textSfery += sWynikNeg + ".\n";
            }
            rowvPD[sfera + "_opis"] = textSfery;            
        }

        /// <summary>
        /// After the base load, fills the table by the main card id and takes the first row of the
        /// default view. With no rows, the card stays ungenerated.
        /// </summary>
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (dbKartaMainRow != null)
            {
                karta_korp_pdTableAdapter ad = new karta_korp_pdTableAdapter();
                ad.FillByIdKarty(Badanie.datasetBadanie.karta_korp_pd, dbKartaMainRow.id);
                if (Badanie.datasetBadanie.karta_korp_pd.Count > 0)
                {
                    _rowViewPD = Badanie.datasetBadanie.karta_korp_pd.DefaultView[0];
                    UpdateTitle();
                }
            }
        }

        /// <summary>
        /// Zapisanie karty do bazy
        /// </summary>
        public override void SaveCardToBase()
        {
            // The base data is saved first, then the adapter writes pending changes of the
            // karta_korp_pd table.
            base.SaveCardToBase();
            karta_korp_pdTableAdapter ad = new karta_korp_pdTableAdapter();
            ad.Update(Badanie.datasetBadanie.karta_korp_pd);
        }

        /// <summary>
        /// Clears the section and the row before calling the base Delete.
        /// </summary>
        public override void Delete()
        {
            _sekcja_korp_pd = null;
            if (_rowViewPD != null)
            {
                // Rows.Remove is called only while the row still belongs to a table.
                if (_rowViewPD.Row.RowState != DataRowState.Detached)
                    _rowViewPD.Row.Table.Rows.Remove(_rowViewPD.Row);
                _rowViewPD = null;
            }
            base.Delete();
        }

        public void UpdateTitle()
        {
            // Example: with no row and the study W_Toku, the title is "Generuj KORP-PD". Once the
            // row exists or the study leaves W_Toku, the title is "KORP-PD".
            Title = (IsGenetated || _badanieKORP.BadanieState != BridaZa.MainContentGov.Badania.Konwertery.BadanieStatus.W_Toku) ? KORP_PD : GENERUJ_KORP_PD;
        }
    }
}
