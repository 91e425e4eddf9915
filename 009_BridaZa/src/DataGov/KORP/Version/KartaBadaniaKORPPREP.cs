/*
 * Shows the summary card of the KORP-PRE/P path for a BadanieKORP study and keeps its own row in
 * the karta_korp_pre_p table. BeforeShowEvent picks what is displayed. Under the KORPAC variant it
 * shows a read-only message, a prompt to activate the KORP-PRE path, or a "generate KORP-PRE"
 * card, depending on the analysis of the A and C cards. Under any other variant it builds the
 * document once, fills the results control from the KORP-PRE-AG card and shows it. Clicks in the
 * results control write levels back into that AG card. The row for this card is found or created
 * by id_karty alongside the main card row, then saved and detached with it.
 */
using System;
using System.Data;
using System.Windows;
using System.Xml.Linq;
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.DataGov;
using BridaZa.DataGov.BadanieContent;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.DataGov.KORP.Version.Sekcje;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using Newtonsoft.Json;
using Unity;

namespace BridaZa.DataGov.KORP.Version
{
    class KartaBadaniaKORPPREP : KartaBadania
    {
        /// <summary>
        /// Typed table taken from the study's dataset and shared with it. Rows belong to this card
        /// through their id_karty column.
        /// </summary>
        private badanieDataSet.karta_korp_pre_pDataTable _tablePREP;
        /// <summary>
        /// Row view for this card. It is looked up in LoadCardFromBase, added in PrepareDocument
        /// while still null, and detached in Remove.
        /// </summary>
        private DataRowView _rowViewPREP;
        /// <summary>
        /// Set only in PrepareDocument, so RefreshWyniki must not run before PrepareDocument has
        /// built the document.
        /// </summary>
        private BridaZa.DataGov.KORP.Version.Elementy.KORP_PRE_P_Wyniki _ucWyniki;
        private BridaZa.DataGov.KORP.Version.Sekcje.KSekcja_KORP_PRE_P _korpprep;
        /// <summary>
        /// Help element created the first time a sphere is unavailable. After that it is only shown
        /// or hidden.
        /// </summary>
        private KartaElementPomocy _podpowiedz_InfoND;
        public KartaBadaniaKORPPREP(BadanieKORP badanie) : base(badanie, "KP-PRE/P", "KORP-PRE/P", 0)
        {
            _tablePREP = (badanieDataSet.karta_korp_pre_pDataTable)badanie.datasetBadanie.Tables["karta_korp_pre_p"];
        }
        
        protected BadanieKORP _badanieKORP
        {
            get { return (BadanieKORP) Badanie; }
        }
        
        public override IBadanieContentModelView BeforeShowEvent()
        {
            // Hidden before content is chosen; RefreshWyniki makes it visible again if a sphere is
            // still blocked.
            if (_podpowiedz_InfoND != null)
                _podpowiedz_InfoND.WindowForHelp.Visibility = Visibility.Hidden;

            if (_badanieKORP.GetWybranaSciezka() == KORPWariant.KORPAC) // KORP-AC
            {
                // Masks IsReadOnly with 5, so either of the flags with values 1 and 4 replaces the
                // card with a message.
                if (((int)IsReadOnly & 5) != 0)
                {
                    // In the EditStart state the generic read-only text is shown. Otherwise the
                    // text says this card took no part, formatted with Title.
                    if (Badanie.BadanieState == BadanieStatus.EditStart)
                        return new BCC_MessageBox((Application.Current.FindResource("txtBadanieDoOdczytu") as object).ToString());
                    else
                        return new BCC_MessageBox(DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtKartaNieBralaUdzialu", Title).ToString());
                }
                else
                {
                    // Stays true unless the analysis run for an A or C card sets the OnlyKorpPRE
                    // flag.
                    bool generujKorpPRE = true;
                    foreach (KartaBadania karta in _badanieKORP.PrepareCardsListForAnalysis())
                    {
                        if (karta is KartaBadaniaKORPA || karta is KartaBadaniaKORPC)
                        {
                            // The analysis is rerun for each A or C card met, and the loop stops
                            // at the first result carrying OnlyKorpPRE.
                            _badanieKORP.AnalysisCards();
                            if ((_badanieKORP.AnalysisCardResult & Elementy.Constans.KORP_AnalysisResult.OnlyKorpPRE) ==
                                Elementy.Constans.KORP_AnalysisResult.OnlyKorpPRE)
                            {
                                generujKorpPRE = false;
                                break;
                            }
                        }
                    }

                    if (generujKorpPRE)
                    {
                        BCC_Uaktywnienie kontentPREP = new BCC_Uaktywnienie()
                        {
                            MainTextTitle = "Uaktywnienie ścieżki KORP-PRE",
                            AttentionText = KartaBadaniaKORPPREAG.UakSciezkaPRE,
                        };
                        // The activation button does not activate directly; it first swaps in a
                        // yes/no question.
                        kontentPREP.btUaktywnijSciezke.Click += btUaktywnijSciezkeKORPPREAG_Click;
                        this.BadanieContent = kontentPREP;
                        // Clearing Dokument matters because PrepareDocument returns early while
                        // one exists. A later display under another variant therefore builds it
                        // anew.
                        this.Dokument = null;
                    }
                    else
                    {
                        BCC_NowaKarta kontentPREZero = new BCC_NowaKarta(Badanie);
                        // The last analysed card name is passed only when it is non-null and
                        // non-empty.
                        if (_badanieKORP.LastAnalysisCardTitle != null && _badanieKORP.LastAnalysisCardTitle.Length > 0)
                            kontentPREZero.LastAnalysisCardName = _badanieKORP.LastAnalysisCardTitle;
                        kontentPREZero.TitleText = "Wyniki zawarte w karcie KORP-P sugerują wygenerowanie dodatkowej karty KORP-PRE.";
                        kontentPREZero.ButtonText = "Wygeneruj KORP-PRE";
                        kontentPREZero.btWygenerujKORPC.Click += _badanieKORP.TaskUaktywnijSciezkeKORP_I_KORP_PRE;
                        this.BadanieContent = kontentPREZero;
                    }
                }
            }
            else  // KORP-O i inne
            {
                // Order matters: PrepareDocument creates _ucWyniki, which RefreshWyniki writes
                // into.
                this.PrepareDocument();
                this.RefreshWyniki();
                this.BadanieContent = this.Dokument;
            }

            return this.BadanieContent;
        }

        /// <summary>
        /// Replaces the current content with the confirmation question and notifies the study so
        /// the new content is shown.
        /// </summary>
        private void btUaktywnijSciezkeKORPPREAG_Click(object sender, RoutedEventArgs e)
        {
            BCC_UaktywnieniePytanie kontent = new BCC_UaktywnieniePytanie()
            {
                MainTextTitle = KartaBadaniaKORPPREAG.UakSciezkaPytaniePRE,
                AttentionText = KartaBadaniaKORPPREAG.UakSciezkaPRE,
            };
            kontent.btTAK.Click += btTAK_Click;
            kontent.btNIE.Click += btNIE_Click;
            this.BadanieContent = kontent;
            Badanie.ChangeBadanieContent(this.BadanieContent, this);
        }
        private void btTAK_Click(object sender, RoutedEventArgs e)
        {
            _badanieKORP.TaskUaktywnijSciezkeKORP_PRE();
        }
        private void btNIE_Click(object sender, RoutedEventArgs e)
        {
            // Declining leaves the path inactive and asks the study to refresh the current card.
            Badanie.RefreshCurrentKartaBadania();
        }

        public void RefreshWyniki()
        {
            int poziom;
            bool blokadaKORP_PRE = false;
            KartaBadaniaKORPPREAG kordbo = _badanieKORP.GetKartaBadaniaKORP_PRE_AG();
            // Spheres run from 1 to 7. An available sphere gets its highest level from the AG
            // card. An unavailable one gets -1 and sets the block flag. For example, if sphere 3
            // is unavailable, column 3 shows -1 and the help text is displayed.
            for (int i = 1; i <= 7; i++)
            {
                if (kordbo.CzySferaDostepna(i))
                    poziom = kordbo.ZnajdzNajwyzszyPoziomI(i);
                else 
                {
                    poziom = -1;
                    blokadaKORP_PRE = true;
                }
                _ucWyniki.UstawPoziom(i, poziom);
            }

            if (blokadaKORP_PRE)
            {
                if (_podpowiedz_InfoND != null)
                    _podpowiedz_InfoND.WindowForHelp.Visibility = Visibility.Visible;
                else
                {
                    // Created once and added to PomocDoKarty; later passes only toggle its
                    // visibility.
                    _podpowiedz_InfoND = new KartaElementPomocy(KartaElementPomocyTyp.Tekstowy, "txtKORP-PRE-P_InfoND", null, 
                                 KartaElementPomocyMode.BadanieAktywne | KartaElementPomocyMode.SwitchVisibility,
                                 KartaPomocyEnumsPriority.High);
                    PomocDoKarty.Add(_podpowiedz_InfoND);
                }
            }
        }

        
        public void Wyniki_OnWynikiClick(object sender, KORPPREP_WynikiClickEventArgs e)
        {
            KartaBadaniaKORPPREAG card = _badanieKORP.GetKartaBadaniaKORP_PRE_AG();
            // The clicked column number is used directly as the series index in the AG card.
            int seria = e.Kolumna;

            // Asks for confirmation only when the series holds something other than a single plus.
            // Answering No sets e.Cancel and returns without touching the AG card.
            if (card.SprawdzCzySaInneDaneNizJedenPlus(seria))
            {
                if (MessageBox.Show("Dane ustawione w karcie " + card.PodajIdentyfikatorKartyAG(seria) + " zostaną nadpisane!\n\nKontynuować?",
                    "Pytanie", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }

            card.UstawNajwyzszyPoziom(seria, e.PoziomWieku);
        }

        public override void PrepareDocument()
        {
            // The selection text is refreshed even when the document already exists, because the
            // name may have changed since it was built.
            if (_korpprep != null)
                _korpprep.exttbxWybor.Text = _badanieKORP.GetNameForCardAfterPre();

            // The document is built only once per card unless Dokument is cleared.
            if (Dokument != null)
                return;

            base.PrepareDocument();

            // When no saved row was loaded, a new one is added and linked to the main card id.
            // EndEdit commits it to the table so SaveCardToBase inserts it.
            if (_rowViewPREP == null)
            {
                _rowViewPREP = _tablePREP.DefaultView.AddNew();
                _rowViewPREP["id_karty"] = this.DbKartaMainRow["id"];
                _rowViewPREP.EndEdit();
            }

            KDokument dokument = new KDokumentWithAutoDataContext(this);

            PageHeader ph = new PageHeader((ICard)this,
                "POCZĄTKOWA KARTA PODSUMOWANIA") {SubTitleVisible = Visibility.Visible};

            dokument.AddSekcje(new KSekcja(ph, true), null);
            
            _korpprep = new KSekcja_KORP_PRE_P();

            _korpprep.exttbxWybor.Text = _badanieKORP.GetNameForCardAfterPre();
            ((KSekcja_KORP_PRE_P)_korpprep).tbxPodpisOsobyBadajacej.DataContext = this;

            BaseObject = _korpprep;

            _korpprep.Metryka.Badanie = Badanie;
            _korpprep.ucWyniki.BadanieKORP = Badanie as BadanieKORP;
            ((KSekcja_KORP_PRE_P)_korpprep).Dane.DataContext = Badanie.BadanieRowView;

            // Binding needs both the card's own row and the main card row, so it follows the row
            // creation above.
            _korpprep.CreateBinding(_rowViewPREP, this.KartaMainRowView);

            _ucWyniki = _korpprep.ucWyniki;
            // Connects result clicks to Wyniki_OnWynikiClick, which writes levels into the AG
            // card.
            _ucWyniki.OnWynikiClick += Wyniki_OnWynikiClick;

            dokument.AddSekcje(_korpprep.GetListOfSekcje(), null, false);

            dokument.FooterCreator = FooterCreator;
            // Pages are laid out only after every section and the footer creator are in place.
            dokument.CreatePages(false);

            this.Dokument = dokument;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            
            if (DbKartaMainRow != null)
            {
                using (IDatabaseUse dbUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    karta_korp_pre_pTableAdapter ta = new karta_korp_pre_pTableAdapter { Connection = dbUse.Connection };
                    // Loads only the rows for this card's id. _rowViewPREP is then looked up by
                    // id_karty, and PrepareDocument adds a row only while it stays null.
                    ta.FillByIdKarty(_tablePREP, (int) this.DbKartaMainRow["id"]);

                    _rowViewPREP =
                        WPFCommonFunctions.FindRowViewF(_tablePREP.DefaultView, "id_karty",
                            (int) DbKartaMainRow["id"]);
                }
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            using (IDatabaseUse dbUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                karta_korp_pre_pTableAdapter ta = new karta_korp_pre_pTableAdapter() { Connection = dbUse.Connection };
                // Update writes every added, changed or deleted row of the shared table, not only
                // this card's row.
                ta.Update(_tablePREP);
            }
        }
        public override void Remove()
        {
            _ucWyniki = null;
            _korpprep = null;

            if (_rowViewPREP != null)
            {
                // A detached row is not in the collection, so it is skipped. Rows.Remove drops an
                // attached row without marking it deleted, so a later Update sends no delete for
                // it.
                if (_rowViewPREP.Row.RowState != DataRowState.Detached)
                    _rowViewPREP.Row.Table.Rows.Remove(_rowViewPREP.Row);
                _rowViewPREP = null;
            }

            base.Remove();
        }
    }
}
