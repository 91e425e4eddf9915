/*
 * Manages seven per-sphere sub-cards, A to G, of a KORP study card, each backed by a main card
 * row, a study-dates table and a row in the karta_korp_pre_a_g table. LoadCardFromBase reads
 * stored rows by sphere number, fills the per-sphere entries, rebuilds the study's sphere
 * selection and loads sphere definition files into a cache. BeforeShowEvent shows an activation or
 * new-card prompt on the standard path and the built document otherwise. PrepareDocument creates
 * any missing rows and assembles one page set per sphere. Static helpers read and set the P1–P13
 * level columns, where "+" marks a ticked level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using BridaZa.Documents.Views.Cards;
using DalbeBex.Common;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.VBDict;
using DalbeBex.Content.Documents;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Documents.General;
using BridaZa.DataGov.BadanieContent;
using BridaZa.Documents.Phrases;
using BridaZa.Documents;
using DalbeBex.Resources.Lang.TextDict;
using DalbeBex.Common.FontFormat;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.DataGov.KORP.Version.Structure;
using BridaZa.DataGov.KORP.Version.Elementy.Constans;
using BridaZa.DataGov.KORP.Version.Sekcje;

namespace BridaZa.DataGov.KORP.Version
{
    public class KartaBadaniaKORPPREAG : KartaBadania
    {
        /// <summary>
        /// Level columns in order: index i holds level i + 1. Every level helper below goes through
        /// this array; "+" marks a ticked level and a single space a cleared one.
        /// </summary>
        public static string[] DBAGColumnsNames = new string[] { "P1", "P2", "P3", "P4", "P5", "P6", "P7", "P8", "P9", "P10", "P11", "P12", "P13" };

        /// <summary>
        /// Badanie cast to BadanieKORP; the cast throws InvalidCastException if Badanie holds
        /// another type.
        /// </summary>
        protected BadanieKORP _badanieKORP
        {
            get { return (BadanieKORP)Badanie; }
        }

        /// <summary>
        /// Shared table from the study dataset. Rows created by CreatePREAGRowView and rows merged
        /// during loading all live here, and SaveCardToBase writes them in one Update call.
        /// </summary>
        private BridaZa.Documents.badanieDataSet.karta_korp_pre_a_gDataTable _tablePREAG;
        /// <summary>
        /// One entry per sphere: index 0 is A and index 6 is G. Lookups by sferaInt - 1 or
        /// sferaChar - 'A' depend on it holding exactly seven entries.
        /// </summary>
        private List<KartaPREAGData> _listPREAGData;

        public KartaBadaniaKORPPREAG(BadanieKORP badanie)
            : base(badanie, "KP-PRE/A-G", "KORP-PRE/A-G", 0)
        {
            _tablePREAG = badanie.datasetBadanie.karta_korp_pre_a_g;
            _listPREAGData = new List<KartaPREAGData>(7);
            // Fills all seven slots up front so indexing works before any load.
            for (int i = 0; i < 7; i++)
            {
                _listPREAGData.Add(new KartaPREAGData());
            }
        }
        public List<KartaPREAGData> PREAGDataList
        {
            get
            {
                return _listPREAGData;
            }
        }

        /// <summary>
        /// Cache of loaded sphere definitions. prepareShowData appends to it, PrepareDocument
        /// searches it by Type before reading a file, and LoadCardFromBase clears it.
        /// </summary>
        private List<KorpSfera> sferyDane = new List<KorpSfera>();
        private List<KorpSfera> SferyDane
        {
            get { return sferyDane; }
            set
            {
                // List equality here is by reference, so assigning the same instance raises no
                // notification.
                if (Equals(sferyDane, value)) return;
                sferyDane = value;
                OnPropertyChanged(nameof(SferyDane));
            }
        }

        private List<KorpAbility> stages;
        public List<KorpAbility> Stages
        {
            get { return stages; }
            private set
            {
                if (Equals(stages, value)) return;
                stages = value;
                OnPropertyChanged(nameof(Stages));
            }
        }

        /// <summary>
        /// The card counts as existing once any single sphere has data.
        /// </summary>
        public override bool IsDocumentExists()
        {
            foreach(KartaPREAGData pREAGData in _listPREAGData)
            {
                if (pREAGData.Exists)
                    return true;
            }
            return false;
        }

        public override bool IsMyKartaMainId(int idKartaMain)
        {
            foreach (KartaPREAGData pREAGData in _listPREAGData)
            {
                // Exists is checked first, so KartaMainRow is read only for spheres that have a
                // main row.
                if ((pREAGData.Exists) && (pREAGData.KartaMainRow.id == idKartaMain))
                    return true;
            }
            return false;
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // On the standard path a prompt is shown instead of the document; any other path shows
            // the document itself.
            if (_badanieKORP.GetWybranaSciezka() == KORP_Sciezka.Standard)
            {
                // Bitmask test: either flag blocks the card, and sciezkaNieAktywna takes
                // precedence over zastepczaNieAktywna when choosing the message.
                if ((IsReadOnly & (CardReadOnly.sciezkaNieAktywna | CardReadOnly.zastepczaNieAktywna)) != 0)
                {
                    if ((IsReadOnly & CardReadOnly.sciezkaNieAktywna) != 0)
                        return new BCC_MessageBox(
                            LanguageDict.GetText("txtKartaNieBralaUdzialu", new string[] { Title }).ToString()
                        );
                    else
                        return new BCC_MessageBox(
                            (Application.Current.FindResource("txtBadanieDoOdczytu")).ToString()
                        );
                }
                else
                {

                    bool canShowKorpP = true;
                    List<KartaBadania> listKartas = _badanieKORP.PrepareCardsListForAnalysis();
                    foreach (KartaBadania kartaBadania in listKartas)
                    {
                        // Analysis runs only when an A or C card is present, and the loop stops at
                        // the first result carrying the OnlyKorpPRE flag.
                        if ((kartaBadania is KartaBadaniaKORPA) || (kartaBadania is KartaBadaniaKORPC))
                        {
                            _badanieKORP.AnalysisCards();
                            // All bits of OnlyKorpPRE must be set. If they are, canShowKorpP
                            // becomes false and the new-card prompt is shown instead of the
                            // activation screen.
                            if ((_badanieKORP.AnalysisCardResult & KORP_AnalysisResult.OnlyKorpPRE) == KORP_AnalysisResult.OnlyKorpPRE)
                            {
                                canShowKorpP = false;
                                break;
                            }
                        }
                    }
                    if (canShowKorpP == true)
                    {
                        // The activation screen's button leads to the yes/no question built in
                        // btUaktywnijSciezkeKORPPREAG_Click.
                        BadanieContent = new BCC_Uaktywnienie()
                        {
                            MainTextTitle = "Uaktywnienie ścieżki KORP-PRE",
                            AttentionText = UakSciezkaPRE
                        };
                        (BadanieContent as BCC_Uaktywnienie).btUaktywnijSciezke.Click += new RoutedEventHandler(btUaktywnijSciezkeKORPPREAG_Click);
                        // Dokument is cleared so a later show on a non-standard path rebuilds it
                        // through PrepareDocument.
                        Dokument = null;
                    }
                    else
                    {
                        var newCardText = new BCC_NowaKarta(Badanie)
                        {
                            TitleText = "Wyniki zawarte w karcie KORP-P sugerują wygenerowanie dodatkowej karty KORP-PRE.",
                            ButtonText = "Wygeneruj KORP-PRE",
                        };
                        // The last analysed card's name is passed only when it is non-empty.
                        if ((_badanieKORP.LastAnalysisCardTitle != null) && (_badanieKORP.LastAnalysisCardTitle.Length > 0))
                        {
                            newCardText.LastAnalysisCardName = _badanieKORP.LastAnalysisCardTitle;
                        }
                        // The generate button hands off to the study's task that activates the
                        // KORP and KORP-PRE paths.
                        newCardText.btWygenerujKORPC.Click += _badanieKORP.TaskUaktywnijSciezkeKORP_I_KORP_PRE;
                        BadanieContent = newCardText;
                    }
                }
            }
            else
            {
                // The document is built once and reused. The current age range is reapplied on
                // every show.
                if (Dokument == null)
                    PrepareDocument();
                PrzedzialWiekowyChanged();
                BadanieContent = Dokument;
            }
            return BadanieContent;
        }

        private void btUaktywnijSciezkeKORPPREAG_Click(Object sender, RoutedEventArgs e)
        {
            // Replaces the content with a yes/no question and pushes it through
            // ChangeBadanieContent so the view switches to it.
            BCC_UaktywnieniePytanie uaktywnienieCARD = new BCC_UaktywnieniePytanie()
            {
                MainTextTitle = UakSciezkaPytaniePRE,
                AttentionText = UakSciezkaPRE
            };
            uaktywnienieCARD.btTAK.Click += new RoutedEventHandler(btTAK_Click);
            uaktywnienieCARD.btNIE.Click += new RoutedEventHandler(btNIE_Click);
            BadanieContent = uaktywnienieCARD;
            Badanie.ChangeBadanieContent(BadanieContent, this);
        }

        private void btTAK_Click(Object sender, RoutedEventArgs e)
        {
            // Yes activates the PRE path.
            _badanieKORP.TaskUaktywnijSciezkeKORP_PRE();
        }

        private void btNIE_Click(Object sender, RoutedEventArgs e)
        {
            // No refreshes the current card, leaving the path unchanged.
            Badanie.RefreshCurrentKartaBadania();
        }

        /// <summary>
        /// Adds a row to _tablePREAG linked to the main card by id_karty, and EndEdit commits it to
        /// the table. SaveCardToBase copies the id again after the main rows are saved.
        /// </summary>
        private DataRowView CreatePREAGRowView(DataRowView kartaMainView)
        {
            DataRowView preAGView = _tablePREAG.DefaultView.AddNew();
            preAGView["id_karty"] = kartaMainView["id"];
            preAGView.EndEdit();
            return preAGView;
        }

        public override bool CreateDBData()
        {
            // Creates nothing; rows for spheres are created in PrepareDocument.
            return true;
        }

        public override void PrepareDocument()
        {
            if (Dokument != null)
                return;
            KDokument dokument = new KDokumentWithAutoDataContext(this);

            // True when at least one sphere already has data.
            bool isDocument = (_listPREAGData.FirstOrDefault(x => x.Exists == true) != null);

            for (int i = 0; i < 7; i++)
            {
                Char sferaChar = (Char)('A' + i);

                KartaPREAGData pREAGData = _listPREAGData[i];

                // For a sphere without data: if a sphere selection exists or any sphere already
                // has data, only selected spheres get rows. Otherwise every sphere gets rows.
                // Example: selection {B, D} with no data skips A through continue and creates B.
                if (!_listPREAGData[i].Exists)
                {
                    if ((_badanieKORP.SferyForKorpPREAG.Count != 0) || isDocument)
                    {
                        if (!_badanieKORP.SferyForKorpPREAG.Contains(sferaChar)) continue;
                    }

                    DataRowView kartaMainRowView;
                    badanieDataSet.daty_badanDataTable tableDatyBadan;
                    PrepareDBData(this, out kartaMainRowView, out tableDatyBadan);

                    // numer stores the sphere number 1–7, the key LoadCardFromBase uses together
                    // with typ_karty.
                    kartaMainRowView["numer"] = i + 1;

                    DataRowView preAGRowView = CreatePREAGRowView(kartaMainRowView);
                    pREAGData.SetValues(kartaMainRowView, tableDatyBadan, preAGRowView);
                }
                if (!pREAGData.Exists)
                {
                    DataRowView kartaMainRowView;
                    badanieDataSet.daty_badanDataTable tableDatyBadan;
                    PrepareDBData(this, out kartaMainRowView, out tableDatyBadan);

                    kartaMainRowView["numer"] = i + 1;

                    DataRowView preAGRowView = CreatePREAGRowView(kartaMainRowView);
                    pREAGData.SetValues(kartaMainRowView, tableDatyBadan, preAGRowView);
                }

                // Each sphere contributes its own header, card id block, sphere section, optional
                // footnote, comments and footer, in that order.
                PageHeader pageHeader = new PageHeader(this);
                pageHeader.SubTitleVisible = Visibility.Visible;
                pageHeader.PageId = (String)_badanieKORP.CurrentBadanieRow["ordinal_study_number"];

                dokument.AddSekcje(pageHeader.GetKSekcja(), null);

                Views.Cards.Elements.CardDocumentId cardDocumentId = new Views.Cards.Elements.CardDocumentId();
                cardDocumentId.DataContext = this;
                cardDocumentId.KartaMainRowView = pREAGData.rowViewKartaMain;
                cardDocumentId.DateTable = pREAGData.tableDatyBadan;

                dokument.AddSekcje(cardDocumentId.GetListOfSekcje(), null);

                KSekcja_KORP_PRE_Xinner pREUpperSekcja = new KSekcja_KORP_PRE_Xinner();
                pREUpperSekcja.DataContext = pREAGData.rowViewPREAG;

                // Kept so PrzedzialWiekowyChanged can reach each sphere's section later.
                pREAGData.controlXinner = pREUpperSekcja;

                
                // The cached definition is used first; otherwise the sphere file is loaded for the
                // card's CardVersion.
                KorpSfera sferaDane = SferyDane.FirstOrDefault(x => x.Type == sferaChar);
                if (sferaDane == null)
                    sferaDane = prepareShowData(sferaChar, int.Parse(pREAGData.rowViewKartaMain["CardVersion"].ToString()));

                // If no definition loads, the sphere section and footnote are omitted, but the
                // header, comments and footer are still added.
                if (sferaDane != null)
                {
                    Boolean canShowInfo = pREUpperSekcja.UstawSfere(sferaDane, int.Parse(pREAGData.rowViewKartaMain["CardVersion"].ToString()));
                    dokument.AddSekcje(pREUpperSekcja.GetListOfSekcje(), null);

                    // The return value of UstawSfere decides whether a footnote is appended,
                    // joined to the preceding section.
                    if (canShowInfo)
                    {
                        KSekcja showInfo = new FootNote(new FootNoteParagraph(1)).GetKSekcja();
                        showInfo.OptionsConnectPrev = true;
                        dokument.AddSekcje(showInfo, null);
                    }
                }

                Views.Cards.Elements.CardComments cardComments = new Views.Cards.Elements.CardComments();
                // Comments are bound two-way to P_comments of this sphere's PRE row.
                cardComments.BindUwagiText(pREAGData.rowViewPREAG, "P_comments", BindingMode.TwoWay);
                KSekcja sekcja = cardComments.GetSekcja(true);

                dokument.AddSekcje(sekcja, null);

                PageFooter footer = new PageFooter();
                dokument.AddSekcje(footer.GetKSekcja(true, true), null);

                // Header and footer codes are set after UstawSfere, since SferaName and SferaTitle
                // are read from the section.
                pageHeader.PageCode = pREUpperSekcja.SferaName;
                pageHeader.PageTitle = pREUpperSekcja.SferaTitle;
                footer.PageCode = pREUpperSekcja.SferaName;
            }

            // Pages are laid out once, after every sphere's sections have been added.
            dokument.CreatePages(false);

            PrzedzialWiekowyChanged();
            Dokument = dokument;
        }

        /// <summary>
        /// For each sphere number 1–7, looks up the main card row by typ_karty and numer, then its
        /// PRE row.
        /// </summary>
        public override void LoadCardFromBase()
        {
            SferyDane.Clear();
            PoziomWiekowyKORP przedzialWiekowyEnum = new PoziomWiekowyKORP();

            for (int sferaIndex = 0; sferaIndex < 7; sferaIndex++)
            {
                DataRowView preAGRowView = null;

                DataRowView BadanieRowView;
                badanieDataSet.daty_badanDataTable tableDatyBadan;
                // The filter is built from KartaCode and the sphere number, for example numer=3
                // for sphere C.
                LoadCardFromBaseWhere(Badanie.DatabaseProvider, this, "typ_karty='" + KartaCode + "' AND numer=" + (sferaIndex + 1).ToString(),
                    out BadanieRowView, out tableDatyBadan);

                // With no main row, preAGRowView stays null and the entry is set from null views.
                if (BadanieRowView != null)
                {
                    badanieDataSet.karta_korp_pre_a_gDataTable table = new badanieDataSet.karta_korp_pre_a_gDataTable();
                    using (BridaZa.Stuff.Database.IDatabaseUse databaseUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                    {
                        badanieDataSetTableAdapters.karta_korp_pre_a_gTableAdapter tableAdapter = new badanieDataSetTableAdapters.karta_korp_pre_a_gTableAdapter()
                        {
                            Connection = databaseUse.Connection,
                        };
                        // Fills a temporary table by card id inside a database scope that is
                        // disposed when the block ends.
                        tableAdapter.FillByIdKarty(table, (int)BadanieRowView["id"]);
                    }

                    if (table.Count > 0)
                    {
                        // Only the first stored row is used. It is merged into the shared table
                        // and then found there by id, so the entry points at the shared row rather
                        // than the temporary one.
                        int idRow = (int)(table[0])["id"];
                        _tablePREAG.Merge(table);
                        preAGRowView = WPFCommonFunctions.FindRowViewF(_tablePREAG.DefaultView, "id", idRow);
                    }
                    table.Dispose();
                    // Each loaded main row gets a PRE row, a new one if none was stored.
                    if (preAGRowView == null)
                    {
                        preAGRowView = CreatePREAGRowView(BadanieRowView);
                    }
                }

                _listPREAGData[sferaIndex].SetValues(BadanieRowView, tableDatyBadan, preAGRowView);
            }

            // The study's sphere selection is rebuilt from loaded data, and each existing sphere's
            // definition is cached for its card version.
            _badanieKORP.SferyForKorpPREAG.Clear();
            for (int sferaIndex = 0; sferaIndex < 7; sferaIndex++)
            {
                Char sferaChar = (Char)('A' + sferaIndex);
                if (_listPREAGData[sferaIndex].Exists)
                {
                    _badanieKORP.SferyForKorpPREAG.Add(sferaChar);
                    prepareShowData(sferaChar, _listPREAGData[sferaIndex].KartaMainRow.CardVersion);
                }
            }
        }

        /// <summary>
        /// Versions above 4 are clamped to 4, so CardVersion 6 reads the version 4 file. On load
        /// failure it logs an error and returns null without caching. On success the definition is
        /// appended to SferyDane.
        /// </summary>
        private KorpSfera prepareShowData(Char sfera, int version)
        {
            if (version > 4)
                version = 4;
            String fileName = BridaZa.Documents.General.DocumentVersions.GetPathForSphereFile(BridaZa.Stuff.General.Documents.DocumentType.KORP, sfera.ToString(), version, null);
            KorpSfera sferaDane = KorpSfera.Load(fileName);
            if (sferaDane == null)
            {
                LogFile.Report(TraceEventType.Error, new Exception($"Błąd z plikiem {fileName}"));
                return null;
            }
            else
            {
                SferyDane.Add(sferaDane);
                return sferaDane;
            }
        }

        /// <summary>
        /// Main rows are saved first so their ids are known. Each id is then copied into id_karty
        /// before the PRE table is written.
        /// </summary>
        public override void SaveCardToBase()
        {
            for (int i = 0; i < 7; i++)
            {
                if (_listPREAGData[i].Exists)
                {
                    SaveDBData(Badanie.DatabaseProvider, _listPREAGData[i].KartaMainRow, _listPREAGData[i].tableDatyBadan);
                    _listPREAGData[i].rowViewPREAG["id_karty"] = _listPREAGData[i].rowViewKartaMain["id"];
                }
            }

            // One Update call writes all PRE rows, including added, changed and deleted ones.
            using (BridaZa.Stuff.Database.IDatabaseUse databaseUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var tableAdapter = new badanieDataSetTableAdapters.karta_korp_pre_a_gTableAdapter();
                tableAdapter.Connection = databaseUse.Connection;
                tableAdapter.Update(_tablePREAG);
            }
        }

        /// <summary>
        /// Writes a single space to every level column inside one edit.
        /// </summary>
        public static void WyczyscSfere(DataRowView rowViewPREAG)
        {
            rowViewPREAG.BeginEdit();
            for (int i = 0; i < DBAGColumnsNames.Length; i++)
            {
                rowViewPREAG[DBAGColumnsNames[i]] = " ";
            }
            rowViewPREAG.EndEdit();
        }

        /// <summary>
        /// sferaInt is 1-based: 1 is sphere A.
        /// </summary>
        public void UstawNajwyzszyPoziom(int sferaInt, int poziomInt)
        {
            UstawNajwyzszyPoziom(_listPREAGData[sferaInt - 1].rowViewPREAG, poziomInt);
        }
        /// <summary>
        /// Clears the sphere, then ticks one level. Out-of-range levels leave it cleared. Example:
        /// poziom 3 puts "+" in P3; poziom 0 or 14 leaves all columns blank.
        /// </summary>
        public static void UstawNajwyzszyPoziom(DataRowView rowViewPREAG, int poziom)
        {
            WyczyscSfere(rowViewPREAG);
            if ((poziom >= 1) && (poziom <= DBAGColumnsNames.Length))
                rowViewPREAG[DBAGColumnsNames[poziom - 1]] = "+";
        }

        public bool SprawdzCzySaInneDaneNizJedenPlus(int sferaInt)
        {
            return SprawdzCzySaInneDaneNizJedenPlus(_listPREAGData[sferaInt - 1].rowViewPREAG);
        }
        /// <summary>
        /// Returns true on any non-blank value other than "+", or on a second "+". Example: P2 and
        /// P5 ticked returns true at P5; only P4 ticked returns false.
        /// </summary>
        public static bool SprawdzCzySaInneDaneNizJedenPlus(DataRowView rowViewPREAG)
        {
            Boolean bJestPlusC = false;
            for (int i = 0; i < DBAGColumnsNames.Length; i++)
            {
                String sT = rowViewPREAG[DBAGColumnsNames[i]].ToString();
                if (!string.IsNullOrWhiteSpace(sT))
                {
                    if (sT == "+")
                    {
                        if (bJestPlusC)
                            return true;
                        else
                            bJestPlusC = true;
                    }
                    else
                        return true;
                }
            }
            return false;
        }

        public int ZnajdzNajwyzszyPoziomI(int sferaInt)
        {
            return ZnajdzNajwyzszyPoziomI(_listPREAGData[sferaInt - 1].rowViewPREAG);
        }
        /// <summary>
        /// Scans from P13 down, so the highest ticked level wins. Example: P2 and P7 ticked gives
        /// 7. A null row gives 0.
        /// </summary>
        public static int ZnajdzNajwyzszyPoziomI(DataRowView rowViewPREAG)
        {
            if (rowViewPREAG == null)
                return 0;
            String sD = "";
            for (int i = DBAGColumnsNames.Length - 1; i >= 0; i--)
            {
                sD = rowViewPREAG[DBAGColumnsNames[i]].ToString().ToUpper();
                if (sD == "+")
                    return (i + 1);
            }
            // If no "+" was found, sD still holds the value of P1 after the loop. No level is
            // ticked then, so any P1 value, including the single space written by WyczyscSfere,
            // gives 0.
            if (!string.IsNullOrEmpty(sD))
                return 0;
            return 0;
        }
        public String ZnajdzNajwyzszyPoziomPW(Char sferaChar)
        {
            // sferaChar 'A'..'G' selects the entry; the level number is converted through
            // PoziomWiekowyKORP.ConvertIntToString.
            return PoziomWiekowyKORP.ConvertIntToString(ZnajdzNajwyzszyPoziomI(_listPREAGData[sferaChar - 'A'].rowViewPREAG));
        }

        public Boolean CzySferaPusta(Char sferaChar)
        {
            return CzySferaPusta(_listPREAGData[sferaChar - 'A'].rowViewPREAG);
        }
        /// <summary>
        /// Blank means null, empty or whitespace, so a sphere cleared by WyczyscSfere counts as
        /// empty.
        /// </summary>
        public static bool CzySferaPusta(DataRowView rowViewPREAG)
        {
            for (int i = 0; i < DBAGColumnsNames.Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(rowViewPREAG[DBAGColumnsNames[i]].ToString()))
                    return false;
            }
            return true;
        }

        public Boolean CzySferaDostepna(int sferaInt)
        {
            // sferaInt is 1-based; a sphere is available when its entry has data.
            return _listPREAGData[sferaInt - 1].Exists;
        }

        public String PodajIdentyfikatorKartyAG(int sferaInt)
        {
            // Example: sferaInt 1 gives "KORP-PRE/A".
            return String.Concat("KORP-PRE/", (Char)('A' + sferaInt - 1));
        }

        public override void Remove()
        {
            // For every sphere: marks the PRE row deleted, deletes the main card data through
            // DeleteDBData, then clears the entry.
            foreach (KartaPREAGData pREAGData in _listPREAGData)
            {
                if (pREAGData.rowViewPREAG != null)
                    pREAGData.rowViewPREAG.Delete();

                if (pREAGData.rowViewKartaMain != null)
                {
                    DeleteDBData(this, ref pREAGData.rowViewKartaMain, ref pREAGData.tableDatyBadan);
                }
                pREAGData.Clean();
            }

            // Rows pending deletion stay, so their deletions still reach the database on save.
            foreach (DataRow row in _tablePREAG.Select())
                _tablePREAG.Rows.Remove(row);
            // Base removal runs after all sphere data is gone.
            base.Remove();
        }

        public override bool CanEditResult
        {
            get
            {
                // The first sphere with a main row decides. With none, editing is allowed.
                foreach (KartaPREAGData pREAGData in _listPREAGData)
                {
                    if (pREAGData.rowViewKartaMain != null)
                        return pREAGData.KartaMainRow.canEdit;
                }
                return true;
            }
        }

        internal void PrzedzialWiekowyChanged()
        {
            // Acts only once the document exists, passing the study's current age range to every
            // sphere section built.
            if (Dokument != null)
            {
                foreach (KartaPREAGData sferaData in _listPREAGData)
                {
                    if (sferaData.controlXinner != null)
                    {
                        sferaData.controlXinner.FavourPrzedzialWiekowy(_badanieKORP.CurrentPrzedzialWiekowyInt);
                    }
                }
            }
        }

        /// <summary>
        /// Warning text shown on both the activation screen and the yes/no question.
        /// </summary>
        public static String UakSciezkaPRE = "Pamiętaj!\n\nUaktywnienie ścieżki KORP-PRE spowoduje usunięcie utworzonych dokumentów podczas realizowania standardowej ścieżki KORP.\n\nDo grupy usuwanych dokumentów zaliczają się: KORP-A, KORP-P, KORP-C.\n\nJeśli nie chcesz usuwać dokumentów, wybierz z menu inną kartę!";
        public static String UakSciezkaPytaniePRE = "Uaktywnienie ścieżki KORP-PRE";
        public static String UakSciezkaPREBlock = "Karta [i]%1%[/i] zostanie zablokowana. Jej edycja później będzie niemożliwa.";
    }
}
