/*
 * Manages seven sub-cards, A through G, each held as a KartaPREAGData slot that pairs a karta_main
 * row, its dates table and a row in the shared karta_korp_pre_a_g table. LoadCardFromBase fills
 * the slots by numer 1..7, rebuilds the badanie's SferyForKorpPREAG from the slots that exist and
 * loads their KorpSfera definitions. PrepareDocument then creates rows for missing slots among the
 * requested letters and builds one KDokument, with a header, id, Xinner section, comments and
 * footer for each letter. BeforeShowEvent shows that document only off the standard KORP path; on
 * that path it shows an activation prompt or a new-card prompt instead. SaveCardToBase writes each
 * main row before pushing the whole shared table, and the static helpers read the P1..P13 columns
 * as levels, where "+" marks the chosen level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using CSharpClasses.Common;
using BridaZa.DataGov.BadanieContent;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using Newtonsoft.Json.Linq;
using badanieDataSetTableAdapters=BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.General.Documents;
using DalbeBex.Content.Documents;

namespace BridaZa.DataGov.KORP
{
    using BadanieKORP = BridaZa.DataGov.KORP.Version.BadanieKORP;
    public class KartaBadaniaKORPPREAG : KartaBadania
    {
        /// <summary>
        /// Level columns in ascending order: index i holds level i+1, so level 1 is P1 and level 13
        /// is P13. Every static helper below walks this array, so its length sets the valid level
        /// range 1..13.
        /// </summary>
        public static string[] DBAGColumnsNames = { "P1", "P2", "P3", "P4", "P5", "P6", "P7", "P8", "P9", "P10", "P11", "P12", "P13" };


        /// <summary>
        /// Returns the live list, not a copy. Index 0 is letter A and index 6 is G. The constructor
        /// fills all seven entries, and Delete cleans them without removing them.
        /// </summary>
        public List<KartaPREAGData> PREAGDataList
        {
            get { return _listPREAGData; }
        }

        /// <summary>
        /// Data set w tabeli KARTA_KORP_PRE_A_G
        /// </summary>
        private badanieDataSet.karta_korp_pre_a_gDataTable _tablePREAG = null;

        /// <summary>
        /// Lista danych z sekcji, czyli: wiersze dla bazy danych oraz KorpSfera.
        /// </summary>
        private List<KartaPREAGData> _listPREAGData = null;

        /// <summary>
        /// KorpSfera definitions loaded by prepareShowData. LoadCardFromBase clears it, and
        /// PrepareDocument searches it by Type before loading a definition again.
        /// </summary>
        private List<KorpSfera> _sfery = new List<KorpSfera>();

        private List<KorpAbility> _stages = null;

        /// <summary>
        /// Binds to the badanie's own dataset table, so rows added here travel with that dataset.
        /// It pre-fills seven empty slots so that indexing by letter works before any load.
        /// </summary>
        public KartaBadaniaKORPPREAG(BadanieKORP badanie) :
            base(badanie, "KP-PRE/A-G", "KORP-PRE/A-G", 0)
        {
            this._tablePREAG = badanie.datasetBadanie.karta_korp_pre_a_g;
            _listPREAGData = new List<KartaPREAGData>(7);
            for (int i = 0; i < 7; ++i )
                _listPREAGData.Add(new KartaPREAGData());
        }


        protected BadanieKORP _badanieKORP
        {
            get { return (BadanieKORP)Badanie; }
        }



        /// <summary>
        /// True as soon as any one of the seven slots reports Exists, and false when none do.
        /// </summary>
        public bool IsDocumentExists()
        {
            foreach (var item in _listPREAGData)
                if (item.Exists)
                    return true;

            return false;
        }

        /// <summary>
        /// Only existing slots are compared, so the KartaMainRow of an empty slot is never read.
        /// </summary>
        public override bool IsMyKartaMainId(int idKartaMain)
        {
            foreach (KartaPREAGData item in _listPREAGData)
                if (item.Exists && item.KartaMainRow.id == idKartaMain)
                    return true;

            return false;
        }

        /// <summary>
        /// Zdarzenie wywołwyane przed umieszczeniem karty na panelu podglądu.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            // On the standard KORP path the document itself is never shown. The user gets a
            // read-only message, an activation prompt or a new-card prompt instead.
            if (_badanieKORP.GetWybranaSciezka() == BadanieKORPSciezka.SciezkaKORP)
            {

                // Bitmask test: when any PreviewOrNotWToku bit is set, the method returns a
                // message without changing BadanieContent. The nested IsNotWToku test only picks
                // which resource text is shown.
                if ((IsReadOnly & DocumentOpenStatus.PreviewOrNotWToku) != 0)
                    if ((IsReadOnly & DocumentOpenStatus.IsNotWToku) != 0)
                        return new BCC_MessageBox(Application.Current.FindResource("txtKartaNieBralaUdzialu").ToString());
                    else
                        return new BCC_MessageBox(Application.Current.FindResource("txtBadanieDoOdczytu").ToString());


                // Starts true and turns false only when an A or C card exists and the analysis
                // result carries the OnlyKorpPRE flag. With no A or C card at all, it stays true.
                bool bSaKartyKorpAiC = true;

                foreach (KartaBadania kb in _badanieKORP.PrepareCardsListForAnalysis())
                {
                    if (kb is KartaBadaniaKORPA || kb is KartaBadaniaKORPC)
                    {
                        // The analysis reruns for each A or C card met, and its result is read
                        // right after each run. The loop stops at the first result that carries
                        // OnlyKorpPRE.
                        _badanieKORP.AnalysisCards();
                        if ((_badanieKORP.AnalysisCardResult & Elementy.Constans.KORP_AnalysisResult.OnlyKorpPRE) == Elementy.Constans.KORP_AnalysisResult.OnlyKorpPRE)
                        {
                            bSaKartyKorpAiC = false;
                            break;
                        }
                    }
                }

                // The activation prompt clears Dokument, so the next visit off this path rebuilds
                // the document through PrepareDocument.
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
                    // This prompt suggests generating the card, and its button calls
                    // TaskUaktywnijSciezkeKORP_I_KORP_PRE directly, with no confirmation step.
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
                // Off the standard path, the document is built only once, the current age range is
                // applied to it, and then it is shown.
                if (Dokument == null)
                    PrepareDocument();

                PrzedzialWiekowyChanged();
                BadanieContent = Dokument;
            }
            return BadanieContent;

        }

        /// <summary>
        /// Second step of activation: it swaps in a yes/no question. TAK calls
        /// TaskUaktywnijSciezkeKORP_PRE, and NIE asks the badanie to refresh the current card.
        /// </summary>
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
        /// Adds a row to the shared table through its view and links id_karty to the main row's id.
        /// EndEdit commits the row into the table, so the adapter Update in SaveCardToBase inserts
        /// it. SaveCardToBase copies id_karty again after each main row is saved.
        /// </summary>
        private DataRowView CreatePREAGRowView(DataRowView kartaMainView)
        {
            DataRowView rowView = this._tablePREAG.DefaultView.AddNew();
            rowView["id_karty"] = kartaMainView["id"];
            rowView.EndEdit();
            return rowView;
        }

        /// <summary>
        /// Creates nothing and reports false; the per-letter rows are created inside
        /// PrepareDocument instead.
        /// </summary>
        public override bool CreateDBData()
        {
            return false;
        }

        /// <summary>
        /// Prepares the document.
        /// </summary>
        public override void PrepareDocument()
        {
            // An already built document is kept as it is, so calling this again adds no pages.
            if (Dokument != null)
                return;



            KDokument doc = new KDokument();




            // i maps to a letter: 0 is 'A' and 6 is 'G'. An empty SferyForKorpPREAG means all
            // seven letters; otherwise only the listed ones are built. For example, {'B','D'}
            // builds pages only for slots 1 and 3.
            for (int i = 0; i < 7; ++i)
            {

                var sferaChar = (char)('A' + i);
                if (_badanieKORP.SferyForKorpPREAG.Count == 0 || _badanieKORP.SferyForKorpPREAG.Contains(sferaChar))
                {

                    KartaPREAGData kartaPREAGData = _listPREAGData[i];


                    // A missing slot gets a new main row with numer i+1, which is the key
                    // LoadCardFromBase searches by, and a linked PREAG row.
                    if (!kartaPREAGData.Exists)
                    {
                        DataRowView kartaMainRowView;
                        badanieDataSet.daty_badanDataTable tableDatyBadan;


                        KartaBadania.PrepareDBData(this, out kartaMainRowView, out tableDatyBadan);
                        kartaMainRowView["numer"] = i + 1;

                        DataRowView pReagRowView = this.CreatePREAGRowView(kartaMainRowView);

                        kartaPREAGData.SetValues(kartaMainRowView, tableDatyBadan, pReagRowView);



                    }
                    // Each letter gets its own header. Its PageCode and PageTitle are assigned at
                    // the end of this iteration, once the Xinner section has its sfera name and
                    // title.
                    PageHeader header =
                        new PageHeader { SubTitleVisible = Visibility.Visible };
                    header.docId.Text = this._badanieKORP.CurrentBadanieRow.ordinal_study_number;
                    doc.AddSekcje(header.GetKSekcja());

                    CardDocumentId cardDocumentId = new CardDocumentId();
                    cardDocumentId.SetParams(this, kartaPREAGData.rowViewKartaMain, kartaPREAGData.tableDatyBadan);
                    doc.AddSekcje(cardDocumentId.GetListOfSekcje());

                    KSekcja_KORP_PRE_Xinner sfeResult = new KSekcja_KORP_PRE_Xinner
                                                            {
                                                                DataContext = kartaPREAGData.
                                                                                  rowViewPREAG
                                                            };
                    kartaPREAGData.controlXinner = sfeResult;

                    // Reuses a definition already loaded by LoadCardFromBase; otherwise it loads
                    // one by letter and by the main row's CardVersion. When loading fails, the
                    // Xinner sections are not added, but the comments and footer still are.
                    KorpSfera currentSfera = SferyDane.FirstOrDefault(x => x.Type == sferaChar);
                    if (currentSfera == null)
                        currentSfera = prepareShowData(sferaChar, int.Parse(kartaPREAGData.rowViewKartaMain["CardVersion"].ToString()));

                    // UstawSfere zwraca infromację czy VEAL = 11
                    if (currentSfera != null)
                    {
                        bool bIsVealEquals11 = sfeResult.UstawSfere(currentSfera, int.Parse(kartaPREAGData.rowViewKartaMain["CardVersion"].ToString()));
                        doc.AddSekcje(sfeResult.GetListOfSekcje());


                        // jeżeli VEAL wynosił 11
                        if (bIsVealEquals11)
                        {
                            KSekcja sekResultPodczas = new FootNote(new FootNoteParagraph(FootNoteParagraph.FOOTNOTE_INFOZWYWIADU)).GetKSekcja();
                            sekResultPodczas.OptionsConnectPrev = true;
                            doc.AddSekcje(sekResultPodczas);
                        }
                    }


                    CardComments cardComments = new CardComments();
                    // Binds the comments box to the P_comments column of this letter's own PREAG
                    // row.
                    cardComments.BindUwagiText(kartaPREAGData.rowViewPREAG, "P_comments");
                    var sekUwagi = cardComments.GetSekcja(true);
                    doc.AddSekcje(sekUwagi);

                    var pageFooter = new PageFooter();

                    doc.AddSekcje(pageFooter.GetKSekcja(true, true));

                    header.PageCode = sfeResult.SferaName;
                    header.PageTitle = sfeResult.SferaTitle;
                    pageFooter.PageCode = sfeResult.SferaName;
                }
            }


            // Pages are created once, after every requested letter has added its sections.
            doc.CreatePages(false);
            PrzedzialWiekowyChanged();
            Dokument = doc;

        }


        /// <summary>
        /// Ładuje dane karty z bazy danych.
        /// </summary>
        public override void LoadCardFromBase()
        {
            // Definitions are cleared so that each one is reloaded for the CardVersion stored in
            // its main row.
            SferyDane.Clear();
            new PoziomWiekowyKORP();



            for (int i = 0; i < 7; ++i)
            {


                DataRowView kartaMainRowView;
                badanieDataSet.daty_badanDataTable tableDatyBadan;

                // Each slot is looked up by this card's code and numer i+1. A slot with no
                // matching row gets null views through SetValues.
                KartaBadania.LoadCardFromBaseWhere(Badanie.DatabaseProvider, this, "typ_karty='" + KartaCode + "' AND numer=" + (i + 1), out kartaMainRowView, out tableDatyBadan);


                DataRowView pReagRowView = null;
                if (kartaMainRowView != null)
                {
                    // The row is read into a temporary table, merged into the shared table so that
                    // SaveCardToBase's Update tracks it, and then found again by id in the shared
                    // view. Only the first row read for an id_karty is used.
                    badanieDataSet.karta_korp_pre_a_gDataTable tableAG = new badanieDataSet.karta_korp_pre_a_gDataTable();

                    new badanieDataSetTableAdapters.karta_korp_pre_a_gTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() }
                        .FillByIdKarty(tableAG, (int)kartaMainRowView["id"]);

                    if (tableAG.Count > 0)
                    {
                        int tempId = (int)tableAG[0]["id"];
                        this._tablePREAG.Merge(tableAG);
                        pReagRowView = WPFCommonFunctions.FindRowViewF(this._tablePREAG.DefaultView, "id", tempId);
                    }
                    else
                        pReagRowView = null;
                    tableAG.Dispose();

                    // A main row without a PREAG row gets a new linked one, so the page always has
                    // a row to bind to.
                    if (pReagRowView == null)
                        pReagRowView = CreatePREAGRowView(kartaMainRowView);

                }


                _listPREAGData[i].SetValues(kartaMainRowView, tableDatyBadan, pReagRowView);
            }


            // SferyForKorpPREAG is rebuilt from the existing slots only, so PrepareDocument later
            // shows just those letters. If none exist, the list is left empty, which makes
            // PrepareDocument build all seven letters.
            _badanieKORP.SferyForKorpPREAG.Clear();
            for (int a = 0; a < 7; ++a)
            {
                char sfera = (char)('A' + a);
                if (_listPREAGData[a].Exists)
                {
                    _badanieKORP.SferyForKorpPREAG.Add(sfera);
                    prepareShowData(sfera, _listPREAGData[a].KartaMainRow.CardVersion);
                }
            }



        }


        /// <summary>
        /// Builds a pack URI from the file name that XMLDictionary gives for the letter and
        /// version. On a load failure it writes to the console and returns null; on success it
        /// appends the definition to SferyDane and returns it.
        /// </summary>
        private KorpSfera prepareShowData(char sfera, int version)
        {
            string filename = "pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/DefinicjeSferKartKORP_ABC/" +
                              _badanieKORP.XMLDictionary.GetKorpXmlFilename(sfera, version);
            KorpSfera sferaData = KorpSfera.Load(filename);
            if (sferaData == null)
            {
                Console.WriteLine("Błąd z plikiem " + filename);
                return null;
            }
            SferyDane.Add(sferaData);
            return sferaData;
        }


        /// <summary>
        /// Zapisuje dane do bazy danych.
        /// </summary>
        public override void SaveCardToBase()
        {
            // Each main row is saved first, then its id is copied into id_karty. One Update then
            // pushes every change in the shared table, including deletions marked by Delete.
            badanieDataSetTableAdapters.karta_korp_pre_a_gTableAdapter adapterPreAG = new badanieDataSetTableAdapters.karta_korp_pre_a_gTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() };

            for (int i = 0; i < 7; ++i)
            {
                if (_listPREAGData[i].Exists)
                {
                    KartaBadania.SaveDBData(Badanie.DatabaseProvider, _listPREAGData[i].KartaMainRow, _listPREAGData[i].tableDatyBadan);
                    _listPREAGData[i].rowViewPREAG["id_karty"] = _listPREAGData[i].rowViewKartaMain["id"];
                }
            }

            adapterPreAG.Update(this._tablePREAG);

        }

        /// <summary>
        /// Sets all 13 columns to a single space rather than null or empty. The other helpers treat
        /// whitespace as blank, so this reads as an empty sfera. BeginEdit and EndEdit group the
        /// changes into one edit.
        /// </summary>
        public static void WyczyscSfere(DataRowView rowViewPREAG)
        {
            rowViewPREAG.BeginEdit();
            for (int i = 0; i < DBAGColumnsNames.Length; ++i)
                rowViewPREAG[DBAGColumnsNames[i]] = " ";
            rowViewPREAG.EndEdit();
        }

        /// <summary>
        /// Clears first, then marks exactly one column: poziom 4 sets P4 to "+". A value outside
        /// 1..13, such as 0 or 14, leaves every column blank.
        /// </summary>
        public static void UstawNajwyzszyPoziom(DataRowView rowViewPREAG, int poziom)
        {
            KartaBadaniaKORPPREAG.WyczyscSfere(rowViewPREAG);
            if (poziom >= 1 && poziom <= DBAGColumnsNames.Length)
                rowViewPREAG[DBAGColumnsNames[poziom - 1]] = "+";
        }

        /// <summary>
        /// True when the row holds anything other than a single "+". For example, P2="+" with
        /// P5="+" returns true at P5, and P3="x" returns true at P3. All blank, or exactly one "+",
        /// gives false.
        /// </summary>
        public static bool SprawdzCzySaInneDaneNizJedenPlus(DataRowView rowViewPREAG)
        {
            bool bJedenPlus = false;

            for (int i = 0; i < DBAGColumnsNames.Length; ++i)
            {
                string strTemp = rowViewPREAG[DBAGColumnsNames[i]].ToString();

                if (!string.IsNullOrWhiteSpace(strTemp))
                    if (strTemp == "+")
                    {
                        if (bJedenPlus)
                            return true;
                        bJedenPlus = true;
                    }
                    else
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Scans from P13 downward, so the highest "+" wins: with P2 and P7 both "+", it returns 7.
        /// It returns 0 for a null row or a row with no "+".
        /// </summary>
        public static int ZnajdzNajwyzszyPoziomI(DataRowView rowViewPREAG)
        {
            if (rowViewPREAG == null)
                return 0;

            for (int i = DBAGColumnsNames.Length - 1; i >= 0; --i)
            {
                string strTemp = rowViewPREAG[DBAGColumnsNames[i]].ToString();

                if (rowViewPREAG[DBAGColumnsNames[i]].ToString() == "+")
                {
                    return i + 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// True only when all 13 columns are blank or whitespace. A DBNull value converts to an
        /// empty string, so it counts as blank.
        /// </summary>
        public static bool CzySferaPusta(DataRowView rowViewPREAG)
        {
            for (int i = 0; i < DBAGColumnsNames.Length; ++i)
            {
                if (!string.IsNullOrWhiteSpace(rowViewPREAG[DBAGColumnsNames[i]].ToString()))
                    return false;
            }

            return true;
        }

        // Dodatki

        public void UstawNajwyzszyPoziom(int sferaInt, int poziomInt)
        {
            // The instance wrappers that take an int use 1-based letters (1 is A), and those that
            // take a char use sferaChar - 'A', so 'A' is 0. An index outside 0..6 throws from the
            // list indexer.
            KartaBadaniaKORPPREAG.UstawNajwyzszyPoziom(_listPREAGData[sferaInt - 1].rowViewPREAG, poziomInt);
        }

        public bool SprawdzCzySaInneDaneNizJedenPlus(int sferaInt)
        {
            return SprawdzCzySaInneDaneNizJedenPlus(_listPREAGData[sferaInt - 1].rowViewPREAG);
        }


        public int ZnajdzNajwyzszyPoziomI(int sferaInt)
        {
            return KartaBadaniaKORPPREAG.ZnajdzNajwyzszyPoziomI(_listPREAGData[sferaInt - 1].rowViewPREAG);
        }


        public string ZnajdzNajwyzszyPoziomPW(char sferaChar)
        {
            // Converts the level found, including 0 when no level is marked, through
            // PoziomWiekowyKORP.ConvertIntToString.
            return PoziomWiekowyKORP.ConvertIntToString(ZnajdzNajwyzszyPoziomI(_listPREAGData[sferaChar - 'A'].rowViewPREAG));
        }

        public bool CzySferaPusta(char sferaChar)
        {
            return KartaBadaniaKORPPREAG.CzySferaPusta(_listPREAGData[sferaChar - 'A'].rowViewPREAG);
        }

        public bool CzySferaDostepna(int sferaInt)
        {
            return _listPREAGData[sferaInt - 1].Exists;
        }

        /// <summary>
        /// Builds the identifier by arithmetic: 1 gives "KORP-PRE/A" and 7 gives "KORP-PRE/G". The
        /// number is not range-checked.
        /// </summary>
        public string PodajIdentyfikatorKartyAG(int sferaInt)
        {
            return "KORP-PRE/" + ((char)('A' + (sferaInt - 1))).ToString();
        }


        /// <summary>
        /// Na polecenie usunięcia karty w głównym oknie. Usuwa dane karty z bazy danych.
        /// </summary>
        public override void Delete()
        {
            // For each slot, the PREAG row is marked deleted, the main row is removed through
            // DeleteDBData, and Clean resets the slot. The list keeps its seven entries.
            foreach (KartaPREAGData kartaPREAGData in _listPREAGData)
            {
                if (kartaPREAGData.rowViewPREAG != null)
                    kartaPREAGData.rowViewPREAG.Delete();
                if (kartaPREAGData.rowViewKartaMain != null)
                    KartaBadania.DeleteDBData(this, ref kartaPREAGData.rowViewKartaMain, ref kartaPREAGData.tableDatyBadan);

                kartaPREAGData.Clean();
            }

            // Only rows not pending deletion are removed here, so the deletions above still reach
            // the database on save.
            foreach (DataRow row in _tablePREAG.Select())
                _tablePREAG.Rows.Remove(row);

            base.Delete();
        }


        public override bool CanEditResult
        {
            get
            {
                // With an area's main row the card's own flag decides whether results are editable
                // (karta_main keeps none); with none, editing is allowed.
                foreach (KartaPREAGData kartaPREAGData in _listPREAGData)
                {
                    if (kartaPREAGData.rowViewKartaMain != null)
                        return base.CanEditResult;
                }
                return true;
            }
        }



        /// <summary>
        /// Does nothing until a document exists. Slots whose Xinner control was never built, such
        /// as letters not shown, are skipped.
        /// </summary>
        internal void PrzedzialWiekowyChanged()
        {
            if (Dokument != null)
                foreach (KartaPREAGData kartaPREAGData in _listPREAGData)
                    if (kartaPREAGData.controlXinner != null)
                        kartaPREAGData.controlXinner.FavourPrzedzialWiekowy(this._badanieKORP.CurrentPrzedzialWiekowyInt);
        }


        /// <summary>
        /// Gets or sets the sfery.
        /// </summary>
        /// <value>The sfery.</value>
        List<KorpSfera> SferyDane
        {
            get { return _sfery; }
            // Reference comparison: assigning the same list raises no change notification.
            set
            {
                if (_sfery == value)
                    return;
                _sfery = value;
                OnPropertyChanged("SferyDane");
            }
        }

        /// <summary>
        /// Gets the list of stages.
        /// </summary>
        /// <value>The stages.</value>
        public List<KorpAbility> Stages
        {
            get { return _stages; }
            private set
            {
                if (_stages == value)
                    return;
                _stages = value;
                OnPropertyChanged("Stages");
            }
        }



        /// <summary>
        /// The warning text shown in both activation prompts, and reused by the KORP-PRE/P card.
        /// </summary>
        public static string UakSciezkaPRE = @"Pamiętaj!

Uaktywnienie ścieżki KORP-PRE spowoduje usunięcie utworzonych dokumentów podczas realizowania standardowej ścieżki KORP.

Do grupy usuwanych dokumentów zaliczają się: KORP-A, KORP-P, KORP-C.

Jeśli nie chcesz usuwać dokumentów wybierz z menu inną kartę!";

        public static string UakSciezkaPytaniePRE = @"Uaktywnienie ścieżki KORP-PRE";

        public static string UakSciezkaPREBlock = @"Karta [i]%1%[/i] zostanie zablokowana. Jej edycja później będzie niemożliwa.";

    }
}
