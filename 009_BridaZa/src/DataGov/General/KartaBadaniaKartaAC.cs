/*
 * Models a study card of type A or C: its schema levels, one per sphere, are bound to data rows
 * keyed by the card's main row id, and it renders them as a paged document. Card creation runs
 * CreateDBData to add the per-sphere rows and one extension row for comments. Loading runs
 * LoadCardFromBase or LoadCardFromBaseTypeC, which call PrepareLevel to fill Levels;
 * PrepareDocument then reads Levels to build sections, and BeforeShowEvent builds the document
 * only when none is cached. Score changes on a bound level re-run CreateHelp, and Remove deletes
 * the dependent rows and unbinds the levels.
 */
using DalbeBex;
using DalbeBex.Common.Bindings;
using DalbeBex.Database;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using DalbeBex.Content.Documents;
using System.Windows.Data;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Stuff.General.Documents;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.Primitives;
using BridaZa.DataGov.BadanieContent;
using BridaZa.DataGov.General.Primitive;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.Documents;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.General.Cards.Tests;
using BridaZa.DataGov.General.Study;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General
{
    public class KartaBadaniaKartaAC : KartaBadaniaCanRemove, ICardAnalysisTypeAC
    {
        /// <summary>
        /// The warning currently shown in PomocDoKarty, kept so CreateHelp can remove it before
        /// adding a replacement or when the condition clears.
        /// </summary>
        KartaElementPomocy hasToManyUnknownResult = null;

        /// <summary>
        /// Only type C cards can be removed; the type A card stays with the study.
        /// </summary>
        internal override bool IsRemovable => Type == StudyCardTypes.TypeC;

        StudyCardTypes type;
        public StudyCardTypes Type
        {
            private set
            {
                if (type != value)
                {
                    type = value;
                    // IsRemovable is derived from Type, so its change is raised too, letting
                    // bindings on it refresh.
                    OnPropertyChanged(nameof(IsRemovable));
                    OnPropertyChanged(nameof(Type));
                }
            }
            get => type;
        }

        List<KDocuments.BridaZa.Schema.DocumentElements.Level> levels = new List<KDocuments.BridaZa.Schema.DocumentElements.Level>();
        public List<KDocuments.BridaZa.Schema.DocumentElements.Level> Levels
        {
            private set
            {
                // Equals compares list references here, so a notification fires only when a
                // different list object is assigned, not when items are added.
                if (!Equals(levels, value))
                {
                    levels = value;
                    OnPropertyChanged(nameof(Levels));
                }
            }
            get => levels;
        }

        public KartaBadaniaKartaAC(BadanieAC badanie, StudyCardTypes type) : base(badanie, GetCardCode(badanie, type), GetCardTitle(badanie, type), GetOrdinalNumber(badanie, type))
        {
            // Any type other than A or C throws, because code, title, header and ShowAge are only
            // defined for these two.
            if (type != StudyCardTypes.TypeA && type != StudyCardTypes.TypeC)
                throw new Exception("Błędna wartość CardType. Wymagany typ A, albo C");

            Type = type;
        }

        internal static int? GetOrdinalNumber(BadanieAC badanie, StudyCardTypes type)
        {
            switch (type)
            {
                case StudyCardTypes.TypeA: return 0;
                // Counts the study cards whose trimmed code equals the C code, so with two such
                // cards present the result is 2; cards that are not KartaBadania give null and are
                // not counted.
                case StudyCardTypes.TypeC: return badanie.StudyCards.Where(x => (x as BridaZa.Documents.General.KartaBadania)?.KartaCode.Trim() == GetCardCode(badanie, StudyCardTypes.TypeC)).Count();
            }

            return 0;
        }

        internal static int? GetOrdinaryNumber(BadanieAC badanie, StudyCardTypes type)
        {
            // Type A has no ordinary number; other types get the total number of study cards.
            if (type == StudyCardTypes.TypeA)
                return null;

            return badanie.StudyCards.Count;
        }

        internal static string GetCardCode(BridaZa.Documents.General.BadanieViewModel badanie, StudyCardTypes type)
        {
            switch (type)
            {
                // The code is the upper-cased study type plus a suffix, so a study type "abc"
                // yields "ABC-A" or "ABC-C".
                case StudyCardTypes.TypeA: return badanie.TypBadaniaString.ToUpper() + "-A";
                case StudyCardTypes.TypeC: return badanie.TypBadaniaString.ToUpper() + "-C";
                default: throw new Exception("Błędna nazwa typu karty: " + type.ToString());
            }
        }

        private static string GetCardTitle(BridaZa.Documents.General.BadanieViewModel badanie, StudyCardTypes type)
        {
            switch (type)
            {
                case StudyCardTypes.TypeA: return GetCardCode(badanie, type);
                // A C title adds the study's last C card number, e.g. "ABC-C/3"; the cast throws
                // if the study does not implement IStudyAnalysis.
                case StudyCardTypes.TypeC: return GetCardCode(badanie, type) + "/" + ((IStudyAnalysis)badanie).LastNumberCardC.ToString();
            }

            throw new Exception("KartaBadaniaKartaAC - nie obsługiwany typ " + type.ToString());
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // Cleared first so that a message or document from an earlier show is not returned
            // again.
            BadanieContent = null;

            // A type A card needs the study's current age range; without it only a message naming
            // the card is shown.
            if (BadanieAC.CurrentPrzedzialWiekowy == null && Type == StudyCardTypes.TypeA)
            {
                BadanieContent = new BCC_MessageBox()
                {
                    TextMessage = LanguageDict.GetText("txtCardIsUnavaliableForAge", Title)
                };
            }
            else
            {
                try
                {
                    var chosen = BadanieAC.KartaBadaniaChoicePath;
                    // When the chosen path does not include PathA, a type A card is not part of
                    // the study, so read-only studies get a message instead of the document; type
                    // C cards skip this check.
                    if ((chosen == null || (chosen.CurrentPathType & KartaPathType.PathA) != KartaPathType.PathA) && Type != StudyCardTypes.TypeC)
                    {
                        // DocumentOpenStatus is used as flags: StudyIrrelevant is only checked
                        // when the ReadOnly bit is set, choosing between two messages.
                        if ((IsReadOnly & DocumentOpenStatus.ReadOnly) != 0)
                        {
                            if ((IsReadOnly & DocumentOpenStatus.StudyIrrelevant) != 0)     //karta nie była wykorzystana w badaniu
                                return new BCC_MessageBox(LanguageDict.GetText("txtKartaNieBralaUdzialu", Title));
                            return new BCC_MessageBox(LanguageDict.GetText("txtBadanieDoOdczytu"));
                        }

                        ToString();
                        if (BadanieContent != null)
                            return BadanieContent;
                    }

                    // The document is built once and reused on later shows until it is cleared.
                    if (Dokument == null)
                        PrepareDocument();
                }
                catch (Exception ex)
                {
                    LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);

                    // Clearing the document makes the next show rebuild it, and the exception text
                    // is shown in place of the card.
                    Dokument = null;
                    return BadanieContent = new BCC_MessageBox(ex.Message);
                }

                BadanieContent = Dokument;
            }

            return BadanieContent;
        }

        private DataRowView GetDataRowView(string sphere)
        {
            // Finds the live karta_ac row of this card for one sphere, skipping detached and
            // deleted rows.
            return Badanie.datasetBadanie.karta_ac.FirstOrDefault(x => x.RowState != DataRowState.Detached && x.RowState != DataRowState.Deleted && x.Id_karty == DbKartaMainRow.id && x.Sphere == sphere)
                .GetDataRowView();
        }

        private DataRowView GetDataRowViewExtension()
        {
            // Each card has one live extension row, which holds the comment fields bound in
            // PrepareDocument.
            return Badanie.datasetBadanie.karta_extension.FirstOrDefault(x => x.RowState != DataRowState.Detached && x.RowState != DataRowState.Deleted && x.Id_karty == DbKartaMainRow.id).GetDataRowView();
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            // The short code is only a default; both card types overwrite it below.
            PageHeader pageHeader = new PageHeader(this)
            {
                PageCode = TitleShortCode
            };

            switch (Type)
            {
                case StudyCardTypes.TypeA:
                    // Type A headers carry the age name, e.g. "ABC-A/" followed by the current age
                    // range name.
                    pageHeader.PageCode = Title + "/" + BadanieAC.CurrentPrzedzialWiekowy.AgeName;
                    pageHeader.PageTitle = "Umiejętności osiągane przez dziecko w " + BadanieAC.CurrentPrzedzialWiekowy.AgeName;
                    break;
                case StudyCardTypes.TypeC:
                    pageHeader.PageCode = Title;
                    pageHeader.PageTitle = "Umiejętności osiągane przez dziecko";
                    break;
                default: throw new Exception("Brak przygotowanego nagłówka dla typu karty " + Type.ToString());
            }

            // Sections are added in page order: header, card id, then one group per level with
            // comment sections between, then an optional footnote, and the footer last.
            pageHeader.PageId = Badanie.CurrentBadanieRow.ordinal_study_number;

            CardDocumentId cardDocumentId = new CardDocumentId()
            {
                DataContext = this,
                DateTable = DatyBadan
            };

            Dokument = new BridaZa.Documents.General.KDokumentWithAutoDataContext(this);
            Dokument.AddSekcje(pageHeader.GetKSekcja(), null);
            Dokument.AddSekcje(cardDocumentId.GetListOfSekcje(), null);

            bool hasStars = false;
            bool needBreakNextPage = false;
            int commentNumber = 1;
            for (int i = 0; i < Levels.Count; i++)
            {
                var level = Levels[i];
                // Each level's row is found through the type of its parent sphere.
                var levelView = GetDataRowView(level.FindParent<Sphere>()?.Type);
                var testGroup = new SphereGroup(level, levelView, PrepareHeaderOnSphere(level), PrepareFooterOnSphere(level), BadanieAC.HeightDefaultLine);

                switch (Type)
                {
                    case StudyCardTypes.TypeA: testGroup.ShowAge = Visibility.Collapsed; break;
                    // Age is shown only on C cards, whose spheres can each use a different age
                    // taken from SphereForNewCardC.
                    case StudyCardTypes.TypeC: testGroup.ShowAge = Visibility.Visible; break;
                    default: throw new Exception("Brak implementacji typu " + Type.ToString());
                }

                List<KSekcja> sekcje = null;
                // The argument to GetListOfSekcje is 1 when the default line height is absolute
                // and 0 otherwise.
                if (BadanieAC.HeightDefaultLine.IsAbsolute)
                {
                    sekcje = testGroup.GetListOfSekcje(1);
                }
                else
                {
                    sekcje = testGroup.GetListOfSekcje(0);
                }

                // After a comment block the next sphere's first section starts on a new page; the
                // flag waits if a sphere yields no sections.
                if (needBreakNextPage && sekcje.Count > 0)
                {
                    sekcje[0].OptionsNewPageBefore = (int)KSekcjaNewPageBeforeEnums.NextPage;
                    needBreakNextPage = false;
                }

                Dokument.AddSekcje(sekcje, null, false);
                hasStars |= testGroup.HasStars;

                // Comments follow the last level, and also the level whose 1-based number equals
                // HasCommentsAfterSphereNumber when that is below the level count; with 4 levels
                // and the setting 2, blocks follow levels 2 and 4, and with the setting 4 only one
                // block follows level 4.
                if (i + 1 == Levels.Count || (BadanieAC.HasCommentsAfterSphereNumber == i + 1 && BadanieAC.HasCommentsAfterSphereNumber < Levels.Count))
                {
                    CardComments cardComments = new CardComments()
                    {
                        Orientation = Orientation.Horizontal
                    };

                    // Only the final comment block is a tab stop.
                    if (i + 1 < Levels.Count)
                        cardComments.IsTabStop = false;
                    else
                        cardComments.IsTabStop = true;

                    var levelViewordinary = GetDataRowViewExtension();
                    // Each block binds two-way to its own extension column: the first block uses
                    // Field_1, the next Field_2, and so on.
                    cardComments.SferaUwagi.CreateBinding(levelViewordinary, "Field_" + commentNumber.ToString(), TextBox.TextProperty, BindingMode.TwoWay);

                    var sekcja = cardComments.GetSekcja(true);
                    sekcja.OptionsStarHeight = 210;
                    Dokument.AddSekcje(sekcja, null);

                    needBreakNextPage = true;
                    commentNumber++;
                }
            }

            // The footnote is added once if any sphere group reported stars, and the footer is
            // told the same.
            if (hasStars)
            {
                var starSekcja = new FootNote(new FootNoteParagraph(FootNoteParagraph.FOOTNOTE_INFOZWYWIADU)).GetKSekcja();
                Dokument.AddSekcje(starSekcja, null);
            }

            PageFooter pageFooter = new PageFooter()
            {
                PageCode = pageHeader.PageCode
            };

            Dokument.AddSekcje(pageFooter.GetKSekcja(false, hasStars), null);
            // Pages are created only after every section has been added.
            Dokument.CreatePages(false);
        }

        /// <summary>
        /// Hook for derived cards to put a control above a sphere group; returns null here.
        /// </summary>
        public virtual System.Windows.Controls.Control PrepareHeaderOnSphere(Level level)
        {
            return null;
        }

        /// <summary>
        /// Hook for derived cards to put a control below a sphere group; returns null here.
        /// </summary>
        public virtual System.Windows.Controls.Control PrepareFooterOnSphere(Level level)
        {
            return null;
        }

        public override void Remove()
        {
            if (DbKartaMainRow == null)
            {
                base.Remove();
            }
            else
            {
                // The id is taken before base.Remove runs, and the karta_ac and extension rows
                // with it are deleted afterwards.
                int kartaId = DbKartaMainRow.id;
                base.Remove();

                // The matches are copied with ToArray because Delete changes row state, and
                // removes rows that were only added, during enumeration.
                foreach (var x in Badanie.datasetBadanie.karta_ac.Where(x => x.RowState != DataRowState.Deleted && x.Id_karty == kartaId).ToArray())
                    x.Delete();

                foreach (var x in Badanie.datasetBadanie.karta_extension.Where(x => x.RowState != DataRowState.Deleted && x.Id_karty == kartaId).ToArray())
                    x.Delete();
            }

            // Levels are schema objects, so their row bindings are cleared before the list is
            // emptied.
            foreach (var level in Levels)
                level.DataRowView = null;

            Levels.Clear();

            // Only type C cards take themselves out of the study's card list.
            if (Type == StudyCardTypes.TypeC)
                BadanieAC.KartyBadania.Remove(this);
        }

        public override bool CreateDBData()
        {
            bool hasChanges = base.CreateDBData();

            // Levels are filled only when rows were loaded, so a non-empty list means the rows
            // exist and only the base result is returned.
            if (Levels.Count > 0)
                return hasChanges;

            IStudyAnalysis badAnalys = Badanie as IStudyAnalysis;
            // With no age range and no preset spheres for a new C card there is no age to create
            // rows with, so nothing is added; if the study is not IStudyAnalysis the comparison is
            // false and this exit is not taken.
            if (BadanieAC.CurrentPrzedzialWiekowy == null && badAnalys?.SphereForNewCardC?.Count == 0)
                return false;

            DataRowView levelView = null;
            foreach (var sphere in badAnalys.DocumentSchemaManager.Spheres)
            {
                levelView = GetDataRowView(sphere.Type);
                // Rows are created only for spheres that lack one, and any creation makes the
                // result true.
                if (levelView == null)
                {
                    hasChanges = true;
                    // A non-empty SphereForNewCardC limits a new card to the listed spheres, each
                    // with its own age; otherwise every sphere uses the current age range.
                    if (badAnalys != null && badAnalys.SphereForNewCardC.Count > 0 )
                    {
                        if (!badAnalys.SphereForNewCardC.ContainsKey(sphere.Type))
                            continue;

                        levelView = CreateDataRowViewAc(sphere, badAnalys.SphereForNewCardC[sphere.Type].AgeCodeName);

                        // The new row is prefilled from the first PRE card that has an entry for
                        // the same sphere and a level with the chosen age.
                        var karta = (from x in BadanieAC.KartyBadania where x is ICardAnalysisTypePRE select x as ICardAnalysisTypePRE).FirstOrDefault();
                        if (karta != null && karta.KartaBadaniaPreSpheres != null)
                        {
                            var karta_sphere = karta.KartaBadaniaPreSpheres.FirstOrDefault(x => x.Sphere.Type == sphere.Type);
                            if (karta_sphere != null)
                            {
                                var old_level = karta_sphere.Sphere.Levels.FirstOrDefault(x => x.Age == badAnalys.SphereForNewCardC[sphere.Type].AgeCodeName);
                                if (old_level != null)
                                {
                                    var schemaManager = karta_sphere.Sphere.FindParent<DocumentSchemaManager>();
                                    var old_age = schemaManager?.AgeCollection?.Ages?.FirstOrDefault(x => x.AgeCodeName == old_level.Age);
                                    if (old_age != null)
                                    {
                                        var index = karta_sphere.Sphere.FindParent<DocumentSchemaManager>().AgeCollection.Ages.IndexOf(old_age);
                                        // The PRE column is picked by the age's position in the
                                        // schema age list, so an age at index 2 reads "P3" and is
                                        // written to "A" plus the PRE test id plus "_result".
                                        levelView["A" + old_level.PreTestId + "_result"] = karta_sphere.KartaViewPREAG["P" + (index + 1)];
                                    }
                                }
                            }
                        }
                    }
                    else
                        levelView = CreateDataRowViewAc(sphere, BadanieAC.CurrentPrzedzialWiekowy.AgeCodeName);

                    // EndEdit commits the row added through AddNew.
                    levelView.EndEdit();

                    // The extension row is created once, with an empty first comment field, when
                    // the first missing sphere row is added.
                    if (GetDataRowViewExtension() == null)
                    {
                        var extensionRowView = Badanie.datasetBadanie.karta_extension.DefaultView.AddNew();
                        var karta_extension = extensionRowView.Row as BridaZa.Documents.badanieDataSet.karta_extensionRow;
                        karta_extension.Field_1 = string.Empty;
                        karta_extension.Id_karty = DbKartaMainRow.id;
                        karta_extension.EndEdit();
                        extensionRowView.EndEdit();
                    }
                }
            }

            return hasChanges;
        }

        private DataRowView CreateDataRowViewAc(Sphere sphere, string age)
        {
            DataRowView levelView;
            // Adds a row for this card, one sphere and one age; callers commit it with EndEdit.
            levelView = BadanieAC.DataTableForKartAC.DefaultView.AddNew();
            levelView["Id_karty"] = DbKartaMainRow.id;
            levelView["Sphere"] = sphere.Type;
            levelView["Age"] = age;
            return levelView;
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
        }

        public override void LoadCardFromBase()
        {
            // After the base load, the extension row is ensured so the comment bindings have a
            // row, then the levels are bound.
            base.LoadCardFromBase();

            if (KartaMainRowView != null)
            {
                if (GetDataRowViewExtension() == null)
                {
                    var row = Badanie.datasetBadanie.karta_extension.DefaultView.AddNew();
                    var karta_extension = row.Row as BridaZa.Documents.badanieDataSet.karta_extensionRow;
                    karta_extension.Field_1 = string.Empty;
                    karta_extension.Id_karty = DbKartaMainRow.id;
                    karta_extension.EndEdit();
                    row.EndEdit();
                }

                PrepareLevel();
            }
        }

        /// <summary>
        /// Matches each schema sphere to this card's row for that sphere, then picks the sphere's
        /// level whose Age equals the row's Age; Levels follow schema sphere order and omit spheres
        /// with no row or matching level.
        /// </summary>
        public override void PrepareLevel()
        {
            var karta_acs = Badanie.datasetBadanie.karta_ac.Where(x => x.RowState != DataRowState.Detached && x.RowState != DataRowState.Deleted && x.Id_karty == DbKartaMainRow.id);

            if (karta_acs == null)
                return;


            foreach (var sphere in (Badanie as IStudyAnalysis).DocumentSchemaManager.Spheres)
            {
                var row = karta_acs.FirstOrDefault(x => (string)x["Sphere"] == sphere.Type);
                if (row != null)
                {
                    var level = sphere.Levels.FirstOrDefault(x => x.Age == row["Age"] as string);
                    if (level != null)
                    {
                        var levelView = row.GetDataRowView();
                        level.DataRowView = levelView;
                        // Unsubscribing first keeps a single handler when the same level is bound
                        // again.
                        level.PropertyChanged -= Level_ScoreVeryfication;
                        level.PropertyChanged += Level_ScoreVeryfication;
                        Levels.Add(level);
                    }
                }
            }
        }

        private void Level_ScoreVeryfication(object sender, PropertyChangedEventArgs e)
        {
            // Only score changes rebuild the help entries.
            if (e.PropertyName == nameof(Level.Score))
                CreateHelp();
        }

        public override void CreateHelp()
        {
            base.CreateHelp();

            List<string> badSphere = new List<string>();
            foreach (var level in Levels)
            {
                // Levels scoring -4 add their sphere's type to the warning list.
                if (level.Score == -4)
                    badSphere.Add(level.FindParent<Sphere>().Type);
            }

            if (badSphere.Count > 0)
            {
                if (hasToManyUnknownResult != null)
                    PomocDoKarty.Remove(hasToManyUnknownResult);

                // The message key depends on whether the study uses card D; its arguments are the
                // study type and the sphere types joined with commas, e.g. "X, Y".
                if (BadanieAC.StudyUseCardD)
                    hasToManyUnknownResult = new KartaElementPomocy(KartaElementPomocyTyp.Warning, "txtToManyUnknownResultAndCardD", new string[] { Badanie.TypBadaniaString, string.Join(", ", badSphere) }, KartaElementPomocyMode.Both, KartaPomocyEnumsPriority.Priority2);
                else
                    hasToManyUnknownResult = new KartaElementPomocy(KartaElementPomocyTyp.Warning, "txtToManyUnknownResultWithoutCardD", new string[] { Badanie.TypBadaniaString, string.Join(", ", badSphere) }, KartaElementPomocyMode.Both, KartaPomocyEnumsPriority.Priority2);

                PomocDoKarty.Add(hasToManyUnknownResult);
            }
            else
            {
                // Once no level scores -4, the earlier warning is removed and forgotten.
                if (hasToManyUnknownResult != null)
                {
                    PomocDoKarty.Remove(hasToManyUnknownResult);
                    hasToManyUnknownResult = null;
                }
            }
        }


        public virtual void LoadCardFromBaseTypeC(int kartaMainId)
        {
            // Loads the main row by id with a filter string such as "id='5'" for id 5, then sets
            // the main row and dates before binding levels.
            LoadCardFromBaseWhere(Badanie.DatabaseProvider, this, "id='" + kartaMainId.ToString() + "'", out var kartaMainRowView, out var datyBadan);
            KartaMainRowView = kartaMainRowView;
            DatyBadan = datyBadan;

            if (KartaMainRowView != null)
            {
                PrepareLevel();
            }
        }

        /// <summary>
        /// Exposes the inherited main row through the ICardAnalysis interface.
        /// </summary>
        BridaZa.Documents.badanieDataSet.karta_mainRow ICardAnalysis.DbKartaMainRow => DbKartaMainRow;
    }
}
