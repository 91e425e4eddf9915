/*
 * Implements a profile card that keeps one row in the karta_korp_p table linked to the card's main
 * row, and reads, writes and deletes that row through a table adapter. PrepareDocument builds the
 * printable document once: page and card headers, the participant's data, a placeholder section
 * for results, and optional summary sections. Every later call refills that placeholder from the
 * study's analysis and then recreates the pages. CreateHelp turns the analysis outcome into help
 * entries, and CheckCard reports the card invalid when any of those entries is a validation error.
 * Subclasses extend the card through ExtensionCardDataPrepare and KSekcjaPrepareSummary.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.Documents;
using static BridaZa.Documents.badanieDataSet;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.General;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
namespace BridaZa.DataGov.General
{
    /// <summary>
    /// Karta klasyfikacyjna
    /// </summary>
    public class KartaBadaniaKartaP : KartaBadania, IKartaGeneral
    {

        /// <summary>
        /// Null until CreateDBData or LoadCardFromBase supplies a row, and again after Remove;
        /// several methods use null to mean there is no profile row for this card.
        /// </summary>
        private DataRowView rowViewKartaP;
        /// <summary>
        /// Widok wiersza w tabeli karta_korp_p
        /// </summary>
        internal DataRowView RowViewKartaP
        {
            private set { SetProperty(ref rowViewKartaP, value, () => RowViewKartaP); }
            get { return rowViewKartaP; }
        }


        /// <summary>
        /// The same table object held by the study's dataset, not a copy, so rows added, filled or
        /// deleted here are changes to that shared dataset.
        /// </summary>
        private badanieDataSet.karta_korp_pDataTable _tableKorpP;
        /// <summary>
        /// Maps a sphere type to its full title. It is filled once, on the first PrepareDataResult
        /// call that reaches it, and is then passed to both the results header and the analysis. A
        /// repeated sphere type keeps the title of its last occurrence.
        /// </summary>
        private readonly Dictionary<string, string> SferyDefinicja = new Dictionary<string, string>();

        /// <summary>
        /// Konstruktor karty klasyfikacyjnej
        /// </summary>
        /// <param name="badanie">badanie</param>
        public KartaBadaniaKartaP(BadanieViewModel badanie)
            : base(badanie, GetCardCode(badanie), GetCardTitle(),0)
        {
            _tableKorpP = (badanieDataSet.karta_korp_pDataTable)badanie.datasetBadanie.Tables["karta_korp_p"];
        }

        /// <inheritdoc />
        public override bool CreateDBData()
        {
            // The base must succeed first, and a card that already has a profile row gets no
            // second one; in that case the method returns false even though the base call
            // succeeded.
            if (base.CreateDBData() && RowViewKartaP == null)
            {
                // AddNew creates a pending row in the table's default view. Setting id_karty
                // before EndEdit means the row is committed to the table already linked to the
                // main card row, which base.CreateDBData must have set.
                RowViewKartaP = _tableKorpP.DefaultView.AddNew();
                RowViewKartaP["id_karty"] = DbKartaMainRow["id"];
                RowViewKartaP.EndEdit();
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (DbKartaMainRow != null)
            {
                // A connection is taken for this load only and is released when the using block
                // ends.
                using (var dd = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    karta_korp_pTableAdapter ta = new karta_korp_pTableAdapter { Connection = dd.Connection };
                    // Fills the shared table with the rows whose id_karty matches this card. Only
                    // the first row in the default view is used; when nothing matches,
                    // RowViewKartaP keeps its previous value.
                    ta.FillByIdKarty(_tableKorpP, (int)DbKartaMainRow["id"]);
                }
                if (_tableKorpP.Count > 0)
                    RowViewKartaP = _tableKorpP.DefaultView[0];
            }
        }

        /// <inheritdoc />
        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            // Saving needs both the main card row and the profile row, or a profile row that
            // Remove marked deleted (Remove clears both references).
            if ((DbKartaMainRow != null && RowViewKartaP != null) || _tableKorpP.GetChanges(DataRowState.Deleted) != null)
            {
                using (var dd = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    karta_korp_pTableAdapter ta = new karta_korp_pTableAdapter { Connection = dd.Connection };
                    // Update sends every pending insert, edit and delete in the whole table, not
                    // only this card's row.
                    ta.Update(_tableKorpP);
                }
            }

        }

        /// <inheritdoc />
        public override void Remove()
        {
            if (RowViewKartaP != null)
            {
                // Deleting the row marks it Deleted so that the next SaveCardToBase can send the
                // delete. A row added but never saved is detached instead, so it leaves no change
                // to send.
                RowViewKartaP.Delete();
                RowViewKartaP = null;
            }
            base.Remove();
        }

      

        /// <inheritdoc />
        public override IBadanieContentModelView BeforeShowEvent()
        {
            // Calls PrepareDocument on each show, so the result section is rebuilt from the
            // current analysis before the document is returned.
            PrepareDocument();
            return Dokument;
        }

        /// <inheritdoc />
        public sealed override void PrepareDocument()
        {
            base.PrepareDocument();
            KDokument idok = null;
            // The document structure is built only once; the following calls reuse it.
            if (Dokument == null)
            {
                idok = new KDokumentWithAutoDataContext(this);
                PageHeader pageHeader = new PageHeader(this, "KARTA PROFILU") { PageCode = TitleShortCode };
                idok.AddSekcje(pageHeader.GetKSekcja());
                Sekcje.DocumentId.CardDocumentIdFullWithCardsId sek1 = new Sekcje.DocumentId.CardDocumentIdFullWithCardsId() { DataContext = this };
                idok.AddSekcje(sek1.GetKSekcja());
                KSekcja_DaneBadanego sek2 = new KSekcja_DaneBadanego() { Badanie = Badanie };
                idok.AddSekcje(new KSekcja(sek2, true));

                CardHeader header = new CardHeader() { Title = "PROFIL " + KartaFullName()?.ToUpper() + " DZIECKA" };
                idok.AddSekcje(header.GetKSekcja());
                // An empty container with no control of its own. PrepareDataResult replaces its
                // children on every call.
                _sekcjaZWykresem = new KSekcja(null, true); // page2
                idok.AddSekcje(_sekcjaZWykresem);
                // Null or an empty list from a subclass adds no summary sections. Only the first
                // section gets OptionsNewPageBefore set; the others keep their defaults.
                List<KSekcja> sekcjePom = KSekcjaPrepareSummary();
                if (sekcjePom != null)
                {
                    KSekcja ks = sekcjePom.FirstOrDefault();
                    if (ks != null)
                        ks.OptionsNewPageBefore = 2;
                    foreach (KSekcja sek in sekcjePom)
                    {
                        idok.AddSekcje(sek);
                    }
                }
                idok.FooterCreator = FooterCreator;
                Dokument = idok;
            }
            // Runs on every call, including when the document already exists, so the result data
            // is always refreshed.
            PrepareDataResult();


            // Pages are created after the results are refilled, so they contain the new child
            // sections.
            Dokument.CreatePages();
        }

        private void ClearDataResult()
        {
            // Clearing first keeps repeated calls from stacking extra headers, age sections and
            // legends.
            _sekcjaZWykresem.Children_Clear();
        }

        private void PrepareDataResult()
        {
            ClearDataResult();
            // Returns after clearing, so a study with no analysis, or one whose card list is null,
            // shows an empty result section.
            if (!(Badanie is IStudyAnalysis analysis) || analysis.PrepareCardsListForAnalysis() == null)
                return;

            if (SferyDefinicja.Count == 0)
                foreach (Sphere sphere in (Badanie as BadanieAC).DocumentSchemaManager.Spheres)
                {
                    SferyDefinicja[sphere.Type] = sphere.FullTitle;
                }

            KSekcja_KartaP_Header header = new KSekcja_KartaP_Header() { DataContext = SferyDefinicja };

            _sekcjaZWykresem.Children_Add(new KSekcja(header, true));

            // The analysis builds its results from the sphere map. ExtensionCardDataPrepare then
            // runs only when at least one result exists, before one age section is added for each
            // result.
            analysis.PrepareResultsToShow(SferyDefinicja);
            if (analysis.Results.Count > 0)
            {
                ExtensionCardDataPrepare();

                foreach (KartaP_ResultAge resultAge in analysis.Results)
                {
                    KSekcja sekcja = new KSekcja(new KSekcja_KartaP_Age() { DataContext = resultAge }, true) { OptionsAutoTopBorder = 2 };
                    _sekcjaZWykresem.Children_Add(sekcja);
                }
            }

            // Always true here, because the header was added above. With no results, the header is
            // therefore the last section and receives the border change below.
            if (_sekcjaZWykresem.Children_Count > 0)
            {
                KSekcja _sekcjaOstatnia = _sekcjaZWykresem.Children_GetAt(_sekcjaZWykresem.Children_Count - 1);
                FrameworkElement ostatniAge = _sekcjaOstatnia.ControlElement;
                string pTag = ostatniAge.Tag?.ToString();
                // Keeps the left, top and right border widths of the last section and sets the
                // bottom one to zero, so a Border of (1,1,1,1) becomes (1,1,1,0). It also turns
                // off the automatic bottom border, so the legend joined with OptionsConnectPrev
                // continues that section with no border in between.
                TagExtensionCoder.GetTagParamValue(pTag, "Border", out Thickness atrBoder);
                TagExtensionCoder.SetTagParamValue(ref pTag, "Border", new Thickness(atrBoder.Left, atrBoder.Top, atrBoder.Right, 0));
                ostatniAge.Tag = pTag;
                _sekcjaOstatnia.OptionsAutoBottomBorder = 0;

                KSekcja aLegenda = new KSekcja(new KSekcja_KartaP_AttemptLegend(), true) { OptionsConnectPrev = true };
                _sekcjaZWykresem.Children_Add(aLegenda);

            }
        }

        /// <summary>
        /// Przygowanie danych rozszerzających (np. specyficzne cechy wyliczone z danych do oceny)
        /// </summary>
        public virtual void ExtensionCardDataPrepare() { }

        /// <inheritdoc />
        public override bool CheckCard()
        {
            // Builds the document when the card has not been shown yet, so the check also works on
            // a card that was never opened.
            if (Dokument == null)
                PrepareDocument();

            CreateHelp();
            // CreateHelp has just refilled the help list, so the result depends only on the
            // current state.
            if (PomocDoKarty.GetValidationError().Count > 0)
                return false;
            return true;
        }

        /// <inheritdoc />
        public override void CreateHelp()
        {
            base.CreateHelp();
            // Analysis help is added only while the card is Closed and the study supports
            // analysis; otherwise only the base help remains. Outcomes without a case below add
            // nothing.
            if (Badanie.GetKartaBadaniaState(this) == DocumentOpenStatus.Closed && Badanie is IStudyAnalysis stdStudy)
            { 
                KartaElementPomocy cp;
                switch (stdStudy.AnalysisCardResult)
                {
                    case StudyResult.Finish:
                        if (Badanie is BadanieAC bAC)
                        {
                            KartaBadaniaKartaD bKD = Badanie.FindKarta(KartaBadaniaKartaD.GetCardCode(Badanie)) as KartaBadaniaKartaD;
                            // Card D is suggested when it does not exist and the study has spheres
                            // for an extended card D, or when it exists but its DataTableD is
                            // null.
                            if ((bKD == null && bAC.SphereForExtendCardD.Count > 0) || bKD is { DataTableD: null })
                            {
                                cp = new KartaElementPomocy(KartaElementPomocyTyp.MustCreateNextCard, "txtCardDCanCreate", new[] { KartaBadaniaKartaD.GetCardCode(Badanie) }, KartaElementPomocyMode.CanSee);
                                PomocDoKarty.Add(cp);
                            }
                        }
                        break;
                    case StudyResult.CanCreateNewCardC:
                        // During approval, this case and the next two add NoModify, while the
                        // later cases add NoPinned instead. Outside approval the extra flag is 0,
                        // which leaves CanSee alone.
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.CanCreateNextCard, "txtKORPhelpCanC", null, KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoModify : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.OnlyNewCardC:
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.MustCreateNextCard, "txtKORPhelpNeedC", null, KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoModify : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.NeedUsePathPRE:
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.MustCreateNextCard, "txtKORPhelpNeedPre", null, KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoModify : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.NeedEndFillStudy:
                        // When there is no last analysis card, the parameter array holds a null
                        // title.
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.CardNotComplete, "txtKORPhelpNotComplete", new[] { stdStudy.LastAnalysisCard?.Title }, KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoPinned : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.NeedCanCardPRE:
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.MustCreateNextCard, "txtKORPhelpNeedPreAndC", null, KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoPinned : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.NoFill:
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.OtherSimpleMustFix, "txtKORPhelpNotFill", new[] { stdStudy.LastAnalysisCard?.Title },  KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoPinned : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.NoCard:
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.OtherSimpleMustFix, "txtKORPhelpNeedCard", null,  KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoPinned : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.NeedFillRealm:
                        // Passes both the last card's title and the analysis result info as
                        // message parameters.
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.CardNotComplete, "txtKORPhelpNeedFillSphere", new[] { stdStudy.LastAnalysisCard?.Title, stdStudy.LastAnalysisCardResultInfo},
                            KartaElementPomocyMode.CanSee | (Badanie.IsInApproval ? KartaElementPomocyMode.NoPinned : 0));
                        PomocDoKarty.Add(cp);
                        break;
                    case StudyResult.FillPRE:
                        // The only case with Priority, and it is added regardless of approval.
                        cp = new KartaElementPomocy(KartaElementPomocyTyp.CanCreateNextCard, "txtKORPhelpFillPRE", null,  KartaElementPomocyMode.CanSee | KartaElementPomocyMode.Priority);
                        PomocDoKarty.Add(cp);
                        break;
                }
            }
        }


        /// <summary>
        /// Utworzenie listy sekcji do podsumowania
        /// </summary>
        /// <returns>Lista sekcji do podsumowania</returns>
        public virtual List<KSekcja> KSekcjaPrepareSummary()
        {
            // The default is no summary; PrepareDocument treats null as no sections to add.
            return null;
        }

        /// <summary>
        /// Zwrócenie kodu karty by nie tworzyć obiektu
        /// </summary>
        /// <param name="badanie">Badanie</param>
        /// <returns>Kod karty profilu</returns>
        public static string GetCardCode(BadanieViewModel badanie)
        {
            // Static so the base constructor and other cards can get the code without an instance.
            // For example, a study type "abc" gives "ABC‑P". The dash here is not an ASCII
            // hyphen-minus, so any code compared with this one must use the same character. The
            // older KORP generation (below version 5) stored its profile card, in the same table,
            // as KP-P.
            if (badanie is KORP.Version.BadanieKORP)
                return "KP-P";
            // ToUpper uses the current culture, so the code can depend on the culture in which it
            // runs.
            return badanie.TypBadaniaString.ToUpper() + "‑P";
        }

        private static string GetCardTitle()
        {
            return "Profil";
        }

        /// <summary>
        /// Data pierwszego badania
        /// </summary>
        public DateTime DatyBadanFirstDate
        {
            // With no date rows, the getter returns the provider's current UTC time without
            // storing it; otherwise it reads the data column of the first date row.
            get { return DatyBadan == null || DatyBadan.Rows.Count == 0 ? Badanie.DatabaseProvider.GetUTCDateTime() : ((daty_badanRow) DatyBadan?.Rows[0]).data; }
            set
            {
                // An equal value, or one with no date row to hold it, is ignored so no change
                // notification is raised.
                if (DatyBadan == null || DatyBadan.Rows.Count == 0 || DateTime.Equals(DatyBadanFirstDate, value)) return;
                ((daty_badanRow) DatyBadan.Rows[0]).data = value;
                // The notification is raised only after the value is written to the row.
                OnPropertyChanged(() => DatyBadanFirstDate);
            }

        }

        /// <summary>
        /// Null until this instance builds its document in PrepareDocument; ClearDataResult and
        /// PrepareDataResult depend on it being set.
        /// </summary>
        private KSekcja _sekcjaZWykresem;

    }
}
