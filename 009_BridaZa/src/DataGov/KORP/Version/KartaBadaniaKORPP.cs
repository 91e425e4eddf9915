/*
 * Builds and refreshes the summary card of a KORP study. The card is a document whose header and
 * sections are created once, and each PrepareDocument rebuilds its age-level profile chart from
 * the study's per-sphere results. PrepareDocument first asks the study to analyse its cards. When
 * that analysis yields None, a message box replaces the document and BeforeShowEvent returns it
 * instead. The card's own row in karta_korp_p is created by CreateDBData, filled by
 * LoadCardFromBase, marked deleted by Remove and written by SaveCardToBase. CreateHelp adds hints
 * chosen by the analysis result while the card is closed, and CheckCard fails when any hint
 * reports a validation error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Stuff;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Documents;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.Database;
using BridaZa.DataGov.KORP.Version.Elementy.Constans;
using BridaZa.DataGov.KORP.Version.Sekcje;
using BridaZa.DataGov.KORP.Version.Elementy.KORP_A;
using BridaZa.DataGov.KORP.Version.Elementy.KORP_T;
using BridaZa.DataGov.KORP.Version.Elementy.KORP_D;
using BridaZa.DataGov.KORP.Version.Elementy.KORP_P;
using BridaZa.DataGov.KORP.Version.Structure;
using DalbeBex;
using DalbeBex.Content.Documents;
using KComponents;
using BridaZa.DataGov.BadanieContent;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using static BridaZa.Documents.badanieDataSet;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Documents;
using KComponents.SmallComponents;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.Documents.General.Layouts;
using BridaZa.DataGov.KORP.Exceptions;
using System.Data.SqlClient;

namespace BridaZa.DataGov.KORP.Version
{
    public class KartaBadaniaKORPP : KartaBadania
    {
        /// <summary>
        /// Summary table taken from the study's dataset in the constructor. Every load, insert and
        /// save of the card's summary row goes through it.
        /// </summary>
        private karta_korp_pDataTable _tableKorpP;
        /// <summary>
        /// The card's single summary row. It is null until CreateDBData adds it or LoadCardFromBase
        /// finds one, and null again after Remove.
        /// </summary>
        private DataRowView _rowViewKorpP;

        Dictionary<string, KorpP_profil_poziom_wieku> _poziomyWiekowe;
        public KartaBadaniaKORPP(BadanieKORP badanie) : base(badanie, "KP-P", "KORP-P", 0)
        {
            _tableKorpP = (karta_korp_pDataTable)badanie.datasetBadanie.Tables["karta_korp_p"];

            _poziomyWiekowe = new Dictionary<string, KorpP_profil_poziom_wieku>();
        }

        /// <summary>
        /// Wrapper of the ProfilPoziomWieku control, set by GetListOfSekcje. PrepareDocument clears
        /// and refills it with chart rows on every call, so GetListOfSekcje must have run before
        /// that refresh.
        /// </summary>
        KSekcja _sekcjaZWykresem;

        /// <summary>
        /// Wraps each child of the section stack in its own KSekcja, in stack order, and remembers
        /// the wrapper of the profile control for later refills.
        /// </summary>
        public List<KSekcja> GetListOfSekcje()
        {
            List<KSekcja> l = new List<KSekcja>();

            foreach (FrameworkElement f in this._sekcja_korp_p.stackSekcje.Children)
            {
                KSekcja s = new KSekcja(f);
                if (f == this._sekcja_korp_p.ProfilPoziomWieku)
                {
                    _sekcjaZWykresem = s;
                }

                l.Add(s);
            }

            return l;
        }
       

        /// <summary>
        /// Read-only access to the summary row, null under the same conditions as its field.
        /// </summary>
        public DataRowView RovViewKorpP { get {return _rowViewKorpP; }  }

        /// <summary>
        /// Section control holding the patient data, examiner field, certificate number, card
        /// symbols and the profile. It is created together with the document.
        /// </summary>
        KSekcja_KORP_P _sekcja_korp_p;

        protected BadanieKORP BadanieKORP => (BadanieKORP)Badanie;

        /// <summary>
        /// Set by TextMessage when the analysis finds no usable card, and cleared only at the end
        /// of a complete PrepareDocument run.
        /// </summary>
        private bool _hasError = false;


        /// <summary>
        /// Swaps in a message box saying the summary can't be shown before a KORP-A or KORP-C card
        /// exists, and flags the error for BeforeShowEvent.
        /// </summary>
        void TextMessage()
        {
            var bc = new BCC_MessageBox()
            {
                TextMessage = "Nie można wyświetlić\nKarty Podsumowania\nzanim nie zostanie stworzona\nkarta KORP-A lub KORP-C."
            };

            this.BadanieContent = bc;
            _hasError = true;
        }

        /// <summary>
        /// Always prepares first, so the analysis and chart reflect the study's current state each
        /// time the card is shown.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            this.PrepareDocument();
            if (_hasError)
            {
                return this.BadanieContent;
            }
            return this.Dokument;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            // Reset so that an earlier message box is not left in place when the analysis now
            // succeeds.
            this.BadanieContent = null;

            BadanieKORP korp = this.BadanieKORP;
            // AnalysisCards must run before AnalysisCardResult and AnalysisCardNamesStr are read,
            // both below and in CreateHelp.
            korp.AnalysisCards();
            if (korp.AnalysisCardResult == KORP_AnalysisResult.None)
            {
                // Returns before the document is built or refreshed. _hasError stays true, so
                // BeforeShowEvent shows the message.
                TextMessage();
                return;
            }


            // The document is built only once; later calls refresh just the chart, the card
            // symbols and the help.
            if (this.Dokument == null)
            {
                this.Dokument = new KDokumentWithAutoDataContext(this);

                var header = new PageHeader(this, "KARTA PODSUMOWANIA");

                this.Dokument.AddSekcje(new KSekcja(header));
                this._sekcja_korp_p = new KSekcja_KORP_P();
                this._sekcja_korp_p.DataContext = this;
                this._sekcja_korp_p.poleOsobaBadajaca.DataContext = this;

                this._sekcja_korp_p.DanePacjenta.Badanie = this.Badanie;

                // Adds the KORP-P section's children and sets _sekcjaZWykresem, which the refresh
                // below depends on.
                this.Dokument.AddSekcje(this.GetListOfSekcje());
                
                var p = new KSekcja_Podsumowanie_ext(false);
                // Binds the extended summary sections to the summary row as it stands when the
                // document is built.
                p.CreatePreBinding(_rowViewKorpP);
                this.Dokument.AddSekcje(p.GetListOfSekcje());
                this._sekcja_korp_p.DanePacjenta.Badanie = this.Badanie;
                this._sekcja_korp_p.tbNrCertKORP.DataContext = this.KartaMainRowView;


                this.Dokument.FooterCreator = this.FooterCreator;
            }

            // Cleared so that rows from an earlier preparation don't accumulate.
            this._sekcjaZWykresem.Children_Clear();
            this._poziomyWiekowe.Clear();

            this._sekcja_korp_p.txtSymboleKart.Text = korp.AnalysisCardNamesStr;



            // Current age level as a string, built from the corrected years, months and days. It
            // marks the main row and gates row labels and results.
            _przedzialWiekowy = PoziomWiekowyKORP.ConvertDateToString(
               BadanieKORP.WiekMetryka.WiekSkorygowanyRok, BadanieKORP.WiekMetryka.WiekSkorygowanyMiesiac, BadanieKORP.WiekMetryka.WiekSkorygowanyDzien);
           

            

            PoziomWiekowyKORP poziomyWiek = new PoziomWiekowyKORP();
            
            poziomyWiek.GetListAges();

            // Index of the current level, used only to stretch a narrow range toward it.
            int iCurPos = PoziomWiekowyKORP.ConvertStringToInt(_przedzialWiekowy);

            

            bool isExecAge = true;

            int iMin, iMax;
            // Yields the lowest and highest level indexes that have results in any sphere.
            FindMinAndMax(out iMin, out iMax, poziomyWiek, korp);
            // Both zero happens, for example, when there are no results and PrzedzialWiekowy
            // returns -1: iMax becomes 0 and iMin becomes -4, clamped to 0. In that case labels
            // are not set and the fixed range 8..12 is shown.
            if (iMax == 0 && iMin == 0)
            {
                isExecAge = false;

                iMax = 12;
                iMin = 8;
            }

            // The chart always reaches at least index 4.
            if (iMax < 4)
            {
                iMax = 4;
            }

            // Widens a range of fewer than five rows to exactly five. iMax never drops, moves
            // toward iCurPos+1 but no further than iMin+4, and iMin becomes iMax-4. For example,
            // iMin 5, iMax 6 and iCurPos 9 give min(max(6,10),9)=9, so the range becomes 5..9.
            if (iMax - iMin < 4)
            {
                iMax = Math.Min(Math.Max(iMax, iCurPos + 1), iMin + 4);
                iMin = Math.Max(iMax - 4, 0);
            }

            

            // Spheres already flagged in an earlier row. Rows run from the highest index down, so
            // only the first qualifying row per sphere gets the flag.
            List<char> l = new List<char>();

            // One chart row per level index, from iMax down to iMin.
            for (int i = iMax; i >= iMin; --i)
            {
                var befAge = PoziomWiekowyKORP.ConvertIntToString(i);

                var fa = new KorpP_profil_poziom_wieku();

                // A row is the main one when its level string equals the current, non-empty level.
                if (befAge == _przedzialWiekowy && befAge != "" || (iMax == 0 && i == -1) || (!isExecAge && i == 3))
                {
                    fa.IsMainAge = true;
                }
                else
                {
                    fa.IsMainAge = false;
                }

                // An empty level string, for either the row or the current age, leaves the row
                // unlabelled and without sphere results.
                if (befAge.Length == 0 || _przedzialWiekowy.Length == 0)
                {
                    fa.PoziomWieku = "";
                }
                else
                {
                    if (isExecAge)
                    {
                        // Each word of the level label goes on its own line.
                        fa.PoziomWieku = poziomyWiek.Convert( 
                            befAge, null, null, null).ToString().Replace(' ', '\n');
                    }
                    

                    fa.Tag = "ok";

                    // Spheres 'A' through 'G'; any sphere missing from Results is skipped.
                    for(int iSphere = 0; iSphere < 7; ++iSphere)
                    {
                        char sfera = (char)('A' + iSphere);

                        if (korp.Results.ContainsKey(sfera))
                        {
                            List<KorpP_profil_tooltip> correct = new List<KorpP_profil_tooltip>();
                            List<KorpP_profil_tooltip> incorrect = new List<KorpP_profil_tooltip>();
                            List<KorpP_profil_tooltip> empty = new List<KorpP_profil_tooltip>();

                            if (korp.Results[sfera].Elements.ContainsKey(befAge))
                            {
                                var element = korp.Results[sfera].Elements[befAge];
                                foreach (var attempt in element.Attempts)
                                {
                                    KorpP_profil_tooltip korp_profil_tooltip = new KorpP_profil_tooltip();
                                    string valData = "";
                                    // A data row from the A/C card takes precedence over the
                                    // attempt's own D row.
                                    DataRow drFromAC = element.GetDataRowAC();
                                    if (drFromAC != null)
                                    {
                                        korp_profil_tooltip.SetText(attempt, drFromAC["Comments"].ToString(), element.AllComment);
                                        // The result column is "A" plus the second character of
                                        // the attempt name. For example, an attempt whose second
                                        // character is 2 reads A2_result.
                                        valData = drFromAC["A" + attempt.Attempt.Substring(1, 1) + "_result"].ToString();
                                    }
                                    else
                                    {
                                        // An attempt with neither an A/C row nor a D row adds
                                        // nothing.
                                        if (attempt.DataRowD == null)
                                        {
                                            continue;
                                        }
                                        korp_profil_tooltip.SetText(attempt, attempt.DataRowD["P_comments"].ToString(), element.AllComment);

                                        // The result column is "P" plus the row's level index, so
                                        // index 5 reads P5. Blank values are dropped, so only A/C
                                        // rows can feed the empty list.
                                        valData = attempt.DataRowD["P" + PoziomWiekowyKORP.ConvertStringToInt(befAge).ToString()].ToString();
                                        if (String.IsNullOrWhiteSpace(valData))
                                        {
                                            continue;
                                        }
                                    }



                                    // "+" counts as correct, an empty or single-space value as
                                    // empty, and anything else as incorrect.
                                    switch(valData)
                                    {
                                        case "+":
                                            correct.Add(korp_profil_tooltip);
                                            break;

                                        case " ":
                                        case "":
                                            empty.Add(korp_profil_tooltip);
                                            break;

                                        default:
                                            incorrect.Add(korp_profil_tooltip);
                                            break;

                                    }
                                }
                            }

                            

                            // A sphere shows in the row if it has any correct or incorrect
                            // attempt, or one to five empty ones. Six or more empty attempts with
                            // nothing else hide it.
                            if(incorrect.Count > 0 || correct.Count > 0 || (empty.Count > 0 && empty.Count < 6))
                            {
                                // FirstOrDefault returns the sphere when it is already in l and
                                // '\0' otherwise, so the comparison below tests membership.
                                var sen = l.FirstOrDefault(x => x == sfera);

                                // The sphere is flagged when this is its first flagged row and it
                                // has more than three correct attempts, for example four.
                                bool isSen = sen != sfera && correct.Count > 3;

                                fa.AddResult(isSen, sfera, correct, incorrect, empty);

                                if (isSen)
                                {
                                    l.Add(sfera);
                                }
                            }

                           
                        }
                    }

                }
               

               

                

                // A one-unit-high black border separates each row from the previous one; the first
                // row gets none.
                if (this._sekcjaZWykresem.Children_Count > 0)
                {
                    Border line = new Border()
                    {
                        BorderThickness = new Thickness(2, 0, 2, 0),
                        BorderBrush = System.Windows.Media.Brushes.Black,
                        Height = 1
                    };
                    this._sekcjaZWykresem.Children_Add(new KSekcja(line));
                }

                this._sekcjaZWykresem.Children_Add(new KSekcja(fa.borderFrame));
            }

            // Repaginates after the chart has been rebuilt.
            this.Dokument.CreatePages(false);



            // Help is rebuilt after the document so that it reflects the new analysis.
            CreateHelp();


            _hasError = false;
        }

        private void FindMinAndMax(out int iMin, out int iMax, PoziomWiekowyKORP pozWiek, BadanieKORP korp)
        {
            // Starts beyond any real index, so the first level found becomes the minimum.
            iMin = pozWiek.GetListAges().Count + 1;
            iMax = 0;

            // With no results, the range falls back to five indexes ending one above the study's
            // age level. The loop below then finds nothing to change.
            if(korp.Results.Count == 0)
            {
                iMax = korp.PrzedzialWiekowy(korp.WiekMetryka) + 1;
                iMin = iMax - 4;
            }
            

            for (int iSphere = 0; iSphere < 7; ++iSphere)
            {
                char sfera = (char)('A' + iSphere);

                if (korp.Results.ContainsKey(sfera))
                {
                    // Indexes run from 1 to the number of levels, and each one found in a present
                    // sphere widens the range.
                    for (int i = 1; i <= pozWiek.GetListAges().Count; ++i)
                    {
                        var befAge = PoziomWiekowyKORP.ConvertIntToString(i);


                        if (korp.Results[sfera].Elements.ContainsKey(befAge))
                        {
                            if (i >= iMax)
                            {
                                iMax = i;
                            }

                            if (i <= iMin)
                            {
                                iMin = i;
                            }
                        }
                    }
                }
            }


            // If spheres exist but none has an element at any level, iMin stays at count+1 and
            // iMax at 0. Only negative minimums are clamped here.
            iMin = Math.Max(iMin, 0);
        }


        public override bool CreateDBData()
        {
            // Returns true when either the base or this method added a row.
            bool created = base.CreateDBData();

            if (_rowViewKorpP == null)
            {
                // The new row gets the card id, and EndEdit commits it to the table;
                // SaveCardToBase writes it later.
                this._rowViewKorpP = _tableKorpP.DefaultView.AddNew();
                this._rowViewKorpP["id_karty"] = this.DbKartaMainRow.id;
                this._rowViewKorpP.EndEdit();
                created = true;
            }

            return created;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();

            if (this.DbKartaMainRow != null)
            {
                // The connection comes from a scope that is disposed at the end of the using
                // block.
                using (IDatabaseUse dbu = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    karta_korp_pTableAdapter kkp = new karta_korp_pTableAdapter();
                    kkp.Connection = dbu.Connection;
                    kkp.FillByIdKarty(this._tableKorpP, this.DbKartaMainRow.id);
                }

                // Only this card's rows were loaded. The first becomes the card's row; if there is
                // none, the field keeps its current value.
                if (this._tableKorpP.Count > 0)
                {
                    this._rowViewKorpP = this._tableKorpP.DefaultView[0];
                }
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            // Nothing is written until both the main row and the summary row exist, unless Remove
            // marked the summary row deleted.
            if ((this.DbKartaMainRow != null && this._rowViewKorpP != null) || _tableKorpP.GetChanges(DataRowState.Deleted) != null)
            {
                using (IDatabaseUse dbu = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    karta_korp_pTableAdapter kkp = new karta_korp_pTableAdapter();

                    kkp.Connection = dbu.Connection;

                    // Update writes the inserts, changes and deletes of the whole table in one
                    // call.
                    kkp.Update(_tableKorpP);
                }
            }
        }

        public override void Remove()
        {
            if (this._rowViewKorpP != null)
            {
                // For a stored row, Delete only marks it deleted. SaveCardToBase detects that
                // through GetChanges and sends the delete.
                _rowViewKorpP.Delete();
                _rowViewKorpP = null;
            }

            base.Remove();
        }

        /// <summary>
        /// Current age level string, empty until PrepareDocument computes it.
        /// </summary>
        private string _przedzialWiekowy = "";

        /// <summary>
        /// True only when the stored level string equals the string for the corrected age in years.
        /// </summary>
        public bool CanChangeBirdDate()
        {
            if (_przedzialWiekowy == PoziomWiekowyKORP.ConvertIntToString(BadanieKORP.WiekMetryka.WiekSkorygowanyRok))
            {
                return true;
            }
            return false;
        }

        public override bool CheckCard()
        {
            // The document, and with it the analysis, is prepared on demand if the card was never
            // shown.
            if (this.Dokument == null)
            {
                this.PrepareDocument();
            }

            CreateHelp();

            // Any validation error among the help items fails the check, including items added by
            // the base.
            if (this.PomocDoKarty.GetValidationError().Count > 0)
            {
                return false;
            }

            return true;
        }



        public override void CreateHelp()
        {
            base.CreateHelp();

            // Hints are added only while the card's state is Close.
            if(this.BadanieKORP.GetKartaBadaniaState(this) == DocumentOpenStatus.Close)
            {
                KartaElementPomocy kp;
                // Each analysis result adds its own hint, and results without a case add nothing.
                // In approval mode, the KORP-C and PRE availability hints are marked OnlyForDemo
                // and the later ones ForDemo.
                switch (this.BadanieKORP.AnalysisCardResult)
                {
                    case KORP_AnalysisResult.Finish:

                        kp = new KartaElementPomocy(KartaElementPomocyTyp.PomImages, "txtKORPhelpComplete",
                       null,
                       KartaElementPomocyMode.CompleteCard | KartaElementPomocyMode.Print, 
                       KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);


                        // After a finished analysis, a further hint says KORP-D can be created,
                        // when a KP-D card exists with no rows yet and the study has spheres for
                        // it.
                        var pom = this.BadanieKORP.FindKarta("KP-D") as KartaBadaniaKORPD;

                        if (pom != null)
                        {
                            if (pom.RowViewD.Count == 0 && this.BadanieKORP.SferyForKorpD.Count > 0)
                            {
                                kp = new KartaElementPomocy(KartaElementPomocyTyp.LittleOk, "txtKORPDCanCreate",
                                null,
                                KartaElementPomocyMode.CompleteCard,
                                KartaPomocyEnumsPriority.MidPriority);

                                this.PomocDoKarty.Add(kp);
                            }
                        }

                        break;

                    case KORP_AnalysisResult.CanCreateKorpC:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.PomImages, "txtKORPhelpCanC",
                        null,
                        KartaElementPomocyMode.CompleteCard
                        | (this.Badanie.IsInApproval ? KartaElementPomocyMode.OnlyForDemo : KartaElementPomocyMode.None)
                        , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);

                        break;

                    case KORP_AnalysisResult.OnlyKorpC:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.LittleOk, "txtKORPhelpNeedC",
                       null,
                       KartaElementPomocyMode.CompleteCard
                       | (this.Badanie.IsInApproval ? KartaElementPomocyMode.OnlyForDemo : KartaElementPomocyMode.None)
                       , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;

                    case KORP_AnalysisResult.OnlyKorpPRE:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.LittleOk, "txtKORPhelpNeedPre",
                       null,
                       KartaElementPomocyMode.CompleteCard
                       | (this.Badanie.IsInApproval ? KartaElementPomocyMode.OnlyForDemo : KartaElementPomocyMode.None)
                       , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;

                    case KORP_AnalysisResult.KorpCandKorpPRE:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.LittleOk, "txtKORPhelpNeedPreAndC",
                       null,
                       KartaElementPomocyMode.CompleteCard
                       | (this.Badanie.IsInApproval ? KartaElementPomocyMode.ForDemo : KartaElementPomocyMode.None)
                       , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;

                    case KORP_AnalysisResult.NoCard:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.ErrorPomImages, "txtKORPhelpNeedCard",
                       null,
                       KartaElementPomocyMode.CompleteCard
                       | (this.Badanie.IsInApproval ? KartaElementPomocyMode.ForDemo : KartaElementPomocyMode.None)
                       , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;

                    case KORP_AnalysisResult.NeedEndFillStudy:
                        // The message arguments name the last analysed card; NeedFillRealm also
                        // passes the result info.
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.WarnError, "txtKORPhelpNotComplete",
                       new[] { this.BadanieKORP.LastAnalysisCardTitle },
                       KartaElementPomocyMode.CompleteCard
                       | (this.Badanie.IsInApproval ? KartaElementPomocyMode.ForDemo : KartaElementPomocyMode.None)
                       , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;

                    case KORP_AnalysisResult.NoFill:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.ErrorPomImages, "txtKORPhelpNotFill",
                       new[] { this.BadanieKORP.LastAnalysisCardTitle },
                       KartaElementPomocyMode.CompleteCard
                       | (this.Badanie.IsInApproval ? KartaElementPomocyMode.ForDemo : KartaElementPomocyMode.None)
                       , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;

                    case KORP_AnalysisResult.NeedFillRealm:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.WarnError, "txtKORPhelpNeedFillSphere",
                       new[] { this.BadanieKORP.LastAnalysisCardTitle, this.BadanieKORP.LastAnalysisCardResultInfo },
                       KartaElementPomocyMode.CompleteCard
                       | (this.Badanie.IsInApproval ? KartaElementPomocyMode.ForDemo : KartaElementPomocyMode.None)
                       , KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;

                    case KORP_AnalysisResult.FillPRE:
                        kp = new KartaElementPomocy(KartaElementPomocyTyp.PomImages, "txtKORPhelpFillPRE",
                       null,
                       KartaElementPomocyMode.CompleteCard | KartaElementPomocyMode.Print,
                       KartaPomocyEnumsPriority.MidPriority);

                        this.PomocDoKarty.Add(kp);
                        break;
                }

            }
        }


    }
}
