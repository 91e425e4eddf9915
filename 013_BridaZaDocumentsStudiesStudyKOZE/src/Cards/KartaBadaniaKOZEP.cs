/*
 * Builds and stores the summary card of a KOZE study, which gathers the results of the study's OW
 * card and any OS cards into editable summary texts. Before the card is shown, BeforeShowEvent
 * asks the study for a result analysis and shows either a message, a prompt to create the card, or
 * the rendered document. UpdateResetDescription and its three Refresh helpers compose the
 * suggested ("Reset") texts from OW test results and OS answers. PrepareDocument copies those
 * suggestions into the editable fields only once, tracked by HasFillData. The card's single
 * karta_korp_p row is created in CreateDBData, filled in LoadCardFromBase, written in
 * SaveCardToBase and deleted in Remove.
 */
using KDocuments.BridaZa;
using KDocuments.BridaZa.Schema.DocumentElements;
using DalbeBex.Content.Documents;
using DalbeBex.Controls;
using DalbeBex.Resources.Lang;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW;
using BridaZa.Documents.Studies.StudyKOZE.Converters;
using BridaZa.Documents.Studies.StudyKOZE.Cards.Template;
using BridaZa.Documents.Studies.StudyKOZE.Resources;
using BridaZa.Documents.Studies.StudyKOZE.Resources.Language;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using BridaZa.Documents.Studies.StudyKOZE.Basic;
using BridaZa.Documents.Studies.StudyKOJR.Cards.CardP;
using KORP_OS_AnswerDictListElement = BridaZa.Documents.Studies.StudyKOZE.v1.Basic.KORP_OS_AnswerDictListElement;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards
{
    internal class KartaBadaniaKOZEP : KartaBadania, IKartaGeneral, ICard
    {
        /// <summary>
        /// Table of summary rows, taken from the study's dataset in the constructor; it holds at
        /// most the row for this card once filled by card id.
        /// </summary>
        private badanieDataSet.karta_korp_pDataTable _tableKozeP;
        /// <summary>
        /// View of this card's only summary row; null until CreateDBData adds it or
        /// LoadCardFromBase finds one, and reset to null by Remove.
        /// </summary>
        private DataRowView _rowViewKozeP;

        /// <summary>
        /// Wraps the summary row and holds both the generated "Reset" texts and the editable texts
        /// bound to the section's fields; created together with _rowViewKozeP.
        /// </summary>
        private CardP_desciption resetDescription;

        private KSekcja_KOZEP _sekcja_koze_p;

        /// <summary>
        /// Chooses whether BeforeShowEvent returns BadanieContent instead of the built document.
        /// </summary>
        private bool _hasError = false; 

        public KartaBadaniaKOZEP(BadanieKOZE badanie)
          : base(badanie, "KZ-P", "Podsumowanie", 0)
        {
            this._tableKozeP = badanie.datasetBadanie.karta_korp_p;
        }

        protected override string GetTitleShordCardCode()
        {
            return "KOZE‑P";
        }

        protected BadanieKOZE _badanieKOZE
        {
            get
            {
                return (BadanieKOZE)this.Badanie;
            }
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            var karty = _badanieKOZE.ResultAnalyse();

            switch (karty.Status)
            {
                case ResultStatusEnum.EmptyCard:
                    return new BCC_MessageBox(LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.StudyCardIsEmpty"));
                // The guard applies only when no OS card list exists; NeedExtendedCard with a
                // non-null list falls through to the Done/default branch.
                case ResultStatusEnum.NeedExtendedCard when _badanieKOZE._kartyOS == null:
                    return new BCC_MessageBox(LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.NeedCardOS"));
                case ResultStatusEnum.NeedCompleteSphere:
                    // When OS cards exist the message names the incomplete spheres as "KOZE-" plus
                    // the sphere; otherwise it names the OW card title and the bare spheres. Both
                    // also pass the count.
                    if (_badanieKOZE._kartyOS?.Count > 0)
                    {
                        return new BCC_MessageBox(LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.StudyCardIsIncorrect",
                            string.Join(", ", karty.SphereNotComplete.Select(x => "KOZE-" + x.Sphere)), karty.SphereNotComplete.Count.ToString()));

                    }
                    else
                    {
                        return new BCC_MessageBox(LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.SphereIsIncorrect",
                            _badanieKOZE._kozeOW.Title, string.Join(", ", karty.SphereNotComplete.Select(x => x.Sphere)), karty.SphereNotComplete.Count.ToString()));
                    }

                case ResultStatusEnum.NeedCreatePrimaryCard:
                    return new BCC_MessageBox(LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.NeedCardOW"));
                case ResultStatusEnum.Done:
                default:
                    {
                        // Summary texts have never been filled, so the document is not built here.
                        // In edit mode the user is offered to create it, and the callback fills
                        // the texts and refreshes the view; in other modes only a message is
                        // shown.
                        if (resetDescription.HasFillData == false)
                        {
                            if (Badanie.OpenMode == DocumentOpenMode.Edit)
                            {
                                return new BCC_CreateNewCard(Badanie, LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.Prepare.Title"),
                                    LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.Prepare.Information"),
                                    obj => { PrepareDocument(); Badanie.RefreshCurrentKartaBadania(); });
                            }
                            else
                            {
                                return new BCC_MessageBox(LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.Title"),
                                 LanguageDict.GetText("txt.Documents.Studies.StudyKOZE.SummaryCard.CantSeeCard"));

                            }
                        }
                        else
                        {
                            // Texts already filled, so the document is rebuilt on each show to
                            // pick up current OW/OS results.
                            PrepareDocument();
                        }

                        if (_hasError == true)
                        {
                            return BadanieContent; 
                        }

                        return Dokument;
                    }
            }
        }

        private void CreateAndClearDocument()
        {
            // Each call replaces the whole document, so sections added earlier are dropped;
            // PrepareDocument relies on this before adding the summary sections.
            Dokument = new KDokumentWithAutoDataContext(this);

            PageHeader pageHeader;
            pageHeader = new(this, "PODSUMOWANIE") { PageCode = TitleShortCode};
            Dokument.AddSekcje(new KSekcja(pageHeader, true));

            // The section is bound to the summary row, while the six fields below are bound to
            // resetDescription instead, so their texts come from the description wrapper.
            this._sekcja_koze_p = new()
            {
                DataContext = this._rowViewKozeP
            };

            // Must run before the bindings below so the wrapper already holds fresh suggested
            // texts when the fields bind to it.
            this.UpdateResetDescription();

            _sekcja_koze_p.swr.DataContext = resetDescription;
            _sekcja_koze_p.spr.DataContext = resetDescription;
            _sekcja_koze_p.sorlf.DataContext = resetDescription;
            _sekcja_koze_p.sorsf.DataContext = resetDescription;
            _sekcja_koze_p.wn1.DataContext = resetDescription;
            _sekcja_koze_p.wn2.DataContext = resetDescription;

            _sekcja_koze_p.DanePacjenta.Badanie = this.Badanie;

        }

        private void UpdateResetDescription()
        {
            // With no OW card none of the suggested texts are recomputed and the previous values
            // stay.
            if(this._badanieKOZE._kozeOW != null)
            {
                resetDescription.swrReset = LanguageDict.GetText(Dic.LANGUAGE_PREFIX_SUMMARYCARD + "RealizedText.Title", 
                    PoziomWiekowyKOZE.ConvertStringToKOZE_P_OW(_badanieKOZE._kozeOW.CurrentPrzedzialWiekowy) + " " + _badanieKOZE._kozeOW.Title);
                  // OS cards add a sentence listing their study areas, the OS age range and their
                  // titles to the realized-work text.
                  if (_badanieKOZE._kartyOS.Count > 0)
                {
                    var areaOS = LanguageDict.GetText(Dic.LANGUAGE_PREFIX_SUMMARYCARD + "RealizedText.Irregularity", 
                        string.Join(", ", _badanieKOZE._kartyOS.Select(x => x.GetAreaStudy())),
                       PoziomWiekowyKOZE.ConvertStringToKOZE_P_OS(_badanieKOZE._kozeOW.CurrentPrzedzialWiekowy),
                        string.Join(", ",_badanieKOZE._kartyOS.Select(x => x.Title)) );
                    resetDescription.swrReset += " " + areaOS;
                    
                }

                // AnalizujWyniki is called on the OW card below, so its document is prepared first
                // if it has not been built yet.
                if(_badanieKOZE._kozeOW.Dokument == null)
                {
                    _badanieKOZE._kozeOW.PrepareDocument();
                }
                var result = _badanieKOZE._kozeOW.AnalizujWyniki();

                // Each helper writes one suggested text: sprReset, sorlfReset and sorsfReset
                // respectively.
                RefreshPositiveResult(result);
                RefreshPositiveWithNegativeResult(result);
                RefreshPositiveAndNegativeResult(result);
            }

        }

        private void RefreshPositiveAndNegativeResult(ResultAnalyse rezultAnalyse)
        {
            string samples = string.Empty; 
            List<string> OSTopicList = new List<string>(); 
            // Collects answer blocks from every OS card; a topic title is listed in the header
            // only when its answer has at least one value.
            foreach (KartaBadaniaKOZEOS kozeOS in _badanieKOZE._kartyOS)
            {
                var probeWithComment = kozeOS.GetProbeWithComment();
                if (probeWithComment != null) {
                    samples += CreateResponseResult(probeWithComment.Item2);

                    if(probeWithComment.Item2?.Value?.Count > 0)
                    {
                        OSTopicList.Add(probeWithComment.Item2.Title);
                    }
                }
            }

            // With no collected samples the text becomes empty rather than null, unlike the two
            // other Refresh helpers.
            if(!string.IsNullOrWhiteSpace(samples))
            {
                resetDescription.sorsfReset =
                    LanguageDict.GetText(Dic.LANGUAGE_PREFIX_SUMMARYCARD + "RealizedText.Negative",
                        PoziomWiekowyKOZE.ConvertStringToKOZE_P_OS(_badanieKOZE._kozeOW.CurrentPrzedzialWiekowy),
                        string.Join(", ", OSTopicList).ToLower()) + samples;
            }
            else
            {
                resetDescription.sorsfReset = samples;
            }
          
        }

        /// <summary>
        /// Formats one OS answer as a blank line, its full title, then one dash line per element
        /// with a non-empty topic; an answer with no values yields an empty string.
        /// </summary>
        private string CreateResponseResult(KORP_OS_AnswerDict answer)
        {
            string result = string.Empty;

            if (answer.Value.Count == 0)
                return result;

            result += "\n\n" + answer.FullTitle;

            foreach (KORP_OS_AnswerDictListElement element in answer.Value)
            {
                if (!string.IsNullOrEmpty(element.Topic))
                {                    
                    // Topic and description are trimmed and joined, then trimmed again, so topic "
                    // A " with a null description gives "- A".
                    result += "\n- " + ((element.Topic?.Trim() + " " + element.Desctription?.Trim())?.Trim());
                }
            }

            return result;
        }

        /// <summary>
        /// Fills sorlfReset from spheres that came out negative but still contain positive tests;
        /// only tests with result "+" and a non-blank description count.
        /// </summary>
        private void RefreshPositiveWithNegativeResult(ResultAnalyse resultAnalyse)
        {
            var spheres = resultAnalyse.SphereNegativeWithAnyPositiveResult.Where(level => level.Level.Tests.Any(test=> (!string.IsNullOrWhiteSpace(test.Description) && test.Result == "+")));


            if (!spheres.Any())
            {
                // No qualifying sphere clears the text to null instead of leaving an earlier
                // value.
                resetDescription.sorlfReset = null;
                return;
            }

            string missingIOpinion = LanguageDict.GetText(Dic.LANGUAGE_PREFIX_SUMMARYCARD + "RealizedText.PositiveNegative", PoziomWiekowyKOZE.ConvertStringToKOZE_P_OW(_badanieKOZE._kozeOW.CurrentPrzedzialWiekowy));
            foreach (var sphere in spheres)
            {
                List<string> fellStimulus = new List<string>();
                // Test descriptions are RTF, so they are converted to plain text before being
                // listed.
                fellStimulus.AddRange(sphere.Level.Tests.Where(test=> (!string.IsNullOrWhiteSpace(test.Description) && test.Result == "+")).Select(x => KRichTextBox.GetPlainTextFromRTF(x.Description).Trim()));

                if (fellStimulus.Count > 0)
                {
                    // Each sphere adds a blank line, its parent sphere's full title and one dash
                    // line per test; if no parent sphere is found the title part is empty.
                    missingIOpinion += "\n\n" + sphere.Level.FindParent<Sphere>()?.FullTitle + "\n- " + string.Join("\n- ", fellStimulus);
                }
            }
          
            resetDescription.sorlfReset = missingIOpinion;
        }

        /// <summary>
        /// Fills sprReset from the spheres where the study ended; the header names their parent
        /// spheres lowercased and joined with commas.
        /// </summary>
        private void RefreshPositiveResult(ResultAnalyse resultAnalyse)
        {
            if (resultAnalyse.SphereEndStudy.Count == 0)
            {
                resetDescription.sprReset = null;
                return;
            }

            string missingIOpinion = LanguageDict.GetText(Dic.LANGUAGE_PREFIX_SUMMARYCARD + "RealizedText.Positive",
                PoziomWiekowyKOZE.ConvertStringToKOZE_P_OW(_badanieKOZE._kozeOW.CurrentPrzedzialWiekowy),
                string.Join(", ", resultAnalyse.SphereEndStudy.Select(x => x.Level.FindParent<Sphere>().Title)).ToLower());

            foreach (ResultAnalyseElement resultLevel in resultAnalyse.SphereEndStudy)
            {
                List<string> fellStimulus = new List<string>();
             

                // Every test of the level with a non-empty description is listed, whatever its
                // result.
                foreach (Test test in resultLevel.Level.Tests)
                {
                    if (test.Description.Length > 0)
                    {
                        fellStimulus.Add(KRichTextBox.GetPlainTextFromRTF(test.Description).Trim());
                    }
                }

                // The OW data row for the sphere may add its A6 notes: they are listed only when
                // A6_result is "+" and the notes are non-empty; the "is string" checks skip DBNull
                // values.
                DataRow dataRow = this._badanieKOZE._kozeOW.GetDataRow(resultLevel.Sphere, false);
                if (dataRow != null)
                {
                    if (dataRow["A6_result"] is string && (dataRow["A6_result"] as string)!=null)
                    {
                        var A6_result = (dataRow["A6_result"] as string);
                        if (dataRow["A6_notes"] is string && (dataRow["A6_notes"] as string) != null)
                        {
                            var A6_notes = (dataRow["A6_notes"] as string);
                            if (A6_result == "+" && !String.IsNullOrEmpty(A6_notes))
                            {
                                fellStimulus.Add(A6_notes);
                            }
                        }
                    }
                }

                // A level that gave no lines adds no block, but its sphere still appears in the
                // header.
                if (fellStimulus.Count > 0)
                {
                    missingIOpinion += "\n\n" + resultLevel.Level.FindParent<Sphere>()?.FullTitle + "\n- " + string.Join("\n- ", fellStimulus);
                }
            }

            resetDescription.sprReset = missingIOpinion;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            var translatingSymbolOfCards = "";
      
            // BadanieContent is cleared and the document rebuilt; CreateAndClearDocument must run
            // before the steps below because it creates _sekcja_koze_p.
            BadanieContent = null;
            CreateAndClearDocument();

            // The suggested texts are copied into the editable ones only the first time;
            // afterwards HasFillData is true and user edits are kept on later rebuilds.
            if (resetDescription.HasFillData == false)
            {
                resetDescription.swr = resetDescription.swrReset;
                resetDescription.spr = resetDescription.sprReset;
                resetDescription.sorlf = resetDescription.sorlfReset;
                resetDescription.sorsf = resetDescription.sorsfReset;
                resetDescription.HasFillData = true;
            }


            // The card symbols field receives the empty string set above.
            _sekcja_koze_p.txtSymboleKart.Text = translatingSymbolOfCards;
            _sekcja_koze_p.title.DataContext = this;
            _sekcja_koze_p.tbNrCertKORP.DataContext = this.KartaMainRowView;

            Dokument.AddSekcje(_sekcja_koze_p.GetListOfSection());
            Dokument.FooterCreator = FooterCreator;

            // Pages are laid out only after all sections and the footer creator are set.
            Dokument.CreatePages();
        }

        /// <summary>
        /// Binds the box's Text property one way or two ways per WPF defaults to the source
        /// object's own "Text" property.
        /// </summary>
        private void CreateBinding(TextBox txtBox, object source)
        {
            Binding binding = new()
            {
                Source = source,
                Path = new PropertyPath("Text")
            };
            txtBox.SetBinding(TextBox.TextProperty, binding);
        }

        public override void CreateHelp()
        {
            base.CreateHelp();

            // Without an OW card no help entries are added beyond those from the base class.
            if(this._badanieKOZE._kozeOW == null)
            { 
                return; 
            }

            var result = _badanieKOZE._kozeOW.AnalizujWyniki();

            // An error is raised only when the OW analysis is missing, empty or has incomplete
            // spheres, and only while the study is in approval or this summary card is the current
            // one.
            if (result == null ||
                result.Status == ResultStatusEnum.EmptyCard ||
                 result.Status == ResultStatusEnum.NeedCompleteSphere)
            {
                if (_badanieKOZE.IsInApproval == true || _badanieKOZE.CurrentKarta == _badanieKOZE._kozeP) { 
                    base.PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Error, "txtKOZEOWnotfill", null, KartaElementPomocyMode.NonFilled, KartaPomocyEnumsPriority.High));             
                }
            }
        }

        public override bool CreateDBData()
        {
            bool result = base.CreateDBData();
            // The summary row is created only once; it is linked to the main card row through
            // id_karty, and EndEdit commits it to the view before the description wrapper is built
            // on it.
            if (this._rowViewKozeP == null)
            {
                this._rowViewKozeP = this._tableKozeP.DefaultView.AddNew();
                this._rowViewKozeP["id_karty"] = this.DbKartaMainRow["id"];
                this._rowViewKozeP.EndEdit();
                this.resetDescription = new(this._rowViewKozeP);
                result = true;
            }
            // Suggested texts are recomputed on every call, even when the row already existed.
            this.UpdateResetDescription();
            return result;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();

          
            if (this.DbKartaMainRow != null)
            {

                // The database connection lives only for the fill call and is released when the
                // using block ends.
                using (IDatabaseUse db = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    new karta_korp_pTableAdapter()
                    {
                        Connection = db.Connection
                    }.FillByIdKarty(_tableKozeP, (int)this.DbKartaMainRow["id"]);
                }

                // Only the first loaded row is used; if none is found the row view and description
                // wrapper stay as they were.
                if (this._tableKozeP.Count > 0)
                {
                    this._rowViewKozeP = this._tableKozeP.DefaultView[0];
                   
                    this.resetDescription = new(this._rowViewKozeP);
                    this.UpdateResetDescription();
                }
            }
          
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            // Nothing is written until both the main card row and the summary row exist; the
            // adapter pushes all pending changes in the table.
            if (this.DbKartaMainRow != null && this._rowViewKozeP != null)
            {
                using (IDatabaseUse db = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    new karta_korp_pTableAdapter()
                    {
                        Connection = db.Connection
                    }.Update(_tableKozeP);
                }
            }
        }

        public override void Remove()
        {
            // The row is marked deleted and the reference dropped before base removal.
            if (this._rowViewKozeP != null)
            {
                this._rowViewKozeP.Delete();
                this._rowViewKozeP = null;
            }
            base.Remove();
        }

        public override bool CheckCard()
        {
            // CreateHelp reads the analysis, not the document, but the document is built first if
            // missing; the card passes when no validation errors are left in the help list.
            if (this.Dokument == null)
            {
                this.PrepareDocument();
            }
            this.CreateHelp();
            return this.PomocDoKarty.GetValidationError().Count == 0;
        }

        public override void UpdateViewControl()
        {
            base.UpdateViewControl();
        }
    }
}
