/*
 * Builds, loads, saves and checks a "D" follow-up card for a study, backed by a karta_korp_pre_a_g
 * data table. PrepareData seeds that table from the study's extended spheres: each test whose
 * result is "-", "O" or "/" gets a row at its sphere's next lower level. PrepareDocument then adds
 * a page header and a card id section, and PrepareView flattens spheres, groups, tests and rows
 * into ElementList, which CreateViewForTest turns into document sections. LoadCardFromBase and
 * SaveCardToBase move the table through a table adapter on the study's connection. CheckNeedFill
 * drives a help entry in CreateHelp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Documents;
using DalbeBex.Content.Documents;
using DalbeBex.Resources.Lang.TextDict;
using DalbeBex.Unrelated;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.General.Sekcje.Study.KartaD;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;
namespace BridaZa.DataGov.General
{
    public class KartaBadaniaKartaD
        : KartaBadaniaKartaPREandD, ICardAnalysis
    {
        /// <summary>
        /// Both the card code and the card title passed to the base constructor come from the same
        /// study type string.
        /// </summary>
        public KartaBadaniaKartaD(BadanieAC badanie)
            : base(badanie, GetCardCode(badanie), GetCardTitle(badanie), 0)
        { }

        internal static string GetCardCode(BadanieViewModel badanie)
        {
            // Upper-cases the study type and appends the suffix, so a type of "x" gives "X-D".
            return $"{badanie.TypBadaniaString.ToUpper()}-D";
        }

        private static string GetCardTitle(BadanieViewModel badanie)
        {
            // The title is exactly the card code.
            return GetCardCode(badanie);
        }

        internal DataTable DataTableD
        {
            get => dataTableD;
            private set
            {
                // Assigning the same table instance again raises no property change notification.
                if (Equals(dataTableD, value)) return;
                dataTableD = value;
                OnPropertyChanged(nameof(DataTableD));
            }
        }

        public StudyCardTypes Type => StudyCardTypes.TypeD;

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // The document is built once and reused on later shows; Remove clears it so the next
            // show rebuilds it.
            if (Dokument == null)
            {
                PrepareDocument();
            }

            BadanieContent = Dokument;
            return BadanieContent;
        }


        public bool HasDataRow()
        {
            // A null or empty table counts as having no data, and so do rows that are all Deleted
            // or Detached; any Unchanged, Added or Modified row makes the result true.
            if (DataTableD == null) return false;
            if (DataTableD.Rows.Count == 0) return false;
            var res = false;
            foreach (DataRow dataRow in DataTableD.Rows)
            {
                switch (dataRow.RowState)
                {
                    case DataRowState.Unchanged:
                    case DataRowState.Added:
                    case DataRowState.Modified:
                        res |= true;
                        break;
                    default:
                        continue;
                }
            }
            return res;
        }

        public override void PrepareDocument()
        {
            // PrepareData must run before PrepareView, because PrepareView walks
            // DataTableD.DefaultView and PrepareData creates the table when it is null.
            base.PrepareDocument();
            PrepareData();
            var kDokument = new KDokumentWithAutoDataContext(this);
            kDokument.FooterCreator = FooterCreator;
            var pageHeader = new PageHeader(this)
            {
                PageCode = Title,
                PageTitle = LanguageDict.GetText("txtKORPDCardTitle")
            };
            pageHeader.PageId = Badanie.CurrentBadanieRow.ordinal_study_number;
            kDokument.AddSekcje(pageHeader.GetKSekcja());
            var cardHeader = new CardDocumentId
            {
                DataContext = this
            };
            kDokument.AddSekcje(cardHeader.GetListOfSekcje(), null);
            PrepareView(kDokument);
            Dokument = kDokument;
            // Pages are created only after every section has been added.
            Dokument.CreatePages();
        }

        private void PrepareView(KDokument kDokument)
        {
            // Cleared first so that building the document again does not append duplicate
            // elements.
            ElementList.Clear();
            // Declared outside the sphere loop, so each sphere header is added once, before the
            // first table row of that sphere, even if that row's level or test is not found later.
            Sphere levelSphere = null;
            foreach (var sphere in ((BadanieAC)Badanie).DocumentSchemaManager.Spheres)
            {
                Category category = null;
                // Reset for each sphere; a group header marker goes in only between groups, never
                // before the first group.
                int lastIdGroup = -1;
                foreach (DataRowView row in DataTableD.DefaultView)
                {
                    // Rows come out in the schema's sphere order first, then in the view's row
                    // order within each sphere.
                    if ((string)row["sfera"] != sphere.Type) continue;
                    if (levelSphere == null || levelSphere.Type != sphere.Type)
                    {
                        ElementList.Add(sphere);
                        levelSphere = sphere;
                    }
                    // The level is matched by the age code stored in the row's AgeForD column.
                    var level = sphere.Levels.FirstOrDefault(x => x.Age == (string)row["AgeForD"]);
                    Test test;
                    if (level == null) continue;
                    if (lastIdGroup != (int)row["id_group"])
                    {
                        if (lastIdGroup >= 0)
                        {
                            ElementList.Add(CardFieldType.HeaderForGroup);
                        }
                        lastIdGroup = (int)row["id_group"];
                    }
                    test = level.Tests.FirstOrDefault(x => x.IdGroup == lastIdGroup);
                    if (test == null) continue;
                    // Emits the group's test and then each next low-score test in the same group,
                    // until none is left. A category element is added only when the category id
                    // changes, and the category carries over between rows of one sphere.
                    do
                    {
                        if (category == null || category.CatId != test.IdCategory)
                        {
                            category = ((BadanieAC)Badanie).DocumentSchemaManager.CategoryCollection
                                .Categories.FirstOrDefault(x => x.CatId == test.IdCategory);
                            ElementList.Add(category);
                        }
                        var dataContextForCardField = new DataContextForCardDTestField
                        {
                            DataRowView = row,
                            Test = test
                        };
                        ElementList.Add(dataContextForCardField);
                        var nextTest = test.GetNextTestInThisSameGroupForLowScore();
                        test = nextTest;
                    } while (test != null);

                    // The row itself follows its test chain and becomes the group's attention
                    // section.
                    ElementList.Add(row);
                }
            }

            UpdateReadOnlyWhenIsPositiveResult(null);
            CreateViewForTest(kDokument, ElementList);
        }

        private void CreateViewForTest(KDokument dokument, List<object> elemList)
        {
            foreach (var elem in elemList)
            {
                var cardFieldsForCard = new CardFieldsForCardD();
                KSekcja sekcja = null;

                switch (elem)
                {
                    case Sphere sphere:
                        {
                            sekcja = cardFieldsForCard.GetKSekcja(CardFieldType.HeaderForSphere, sphere);
                            break;
                        }
                    // Categories stay in ElementList but produce no section.
                    case Category:
                        {
                            break;
                        }
                    // The marker enum value itself is passed as the context of the group header.
                    case CardFieldType groupType:
                        {
                            sekcja = cardFieldsForCard.GetKSekcja(CardFieldType.HeaderForGroup, groupType);
                            break;
                        }
                    case DataContextForCardDTestField fieldType:
                        {
                            sekcja = cardFieldsForCard.GetKSekcja(CardFieldType.Test, fieldType);
                            break;
                        }
                    case DataRowView rowView:
                        {
                            sekcja = cardFieldsForCard.GetKSekcja(CardFieldType.AttentionForGroup, rowView);
                            break;
                        }
                }
                // Elements with no section, such as categories, are skipped.
                if (sekcja != null) dokument.AddSekcje(sekcja);
            }
        }

        private void PrepareData()
        {
            var keys = ((BadanieAC)Badanie).SphereForExtendCardD.Keys.ToList();
            // Sorted so follow-up rows are appended in ascending sphere-key order. Rows are
            // appended only when the table holds no live data rows.
            keys.Sort((x, y) => x.CompareTo(y));
            // A table that was not loaded from the database is created empty and gets the same
            // RowChanged handler as a loaded one.
            if (DataTableD == null)
            {
                DataTableD = new badanieDataSet.karta_korp_pre_a_gDataTable();
                DataTableD.RowChanged += DataTableD_RowChanged;

                UpdateReadOnlyWhenIsPositiveResult(null);
            }

            if (HasDataRow()) return;
            foreach (var sphereKey in keys)
            {
                var levelSphere = ((BadanieAC)Badanie).SphereForExtendCardD[sphereKey];
                foreach (var test in levelSphere.Tests)
                {
                    // Only results "-", "O" (either case) or "/" lead to a follow-up row; "o"
                    // passes because of ToUpper.
                    if (test.Result != "-" && test.Result.ToUpper() != "O" && test.Result != "/")
                        continue;
                    // The next level depends on the sphere, not on the test, so every qualifying
                    // test in one sphere gets the same AgeForD.
                    var nextLevel = levelSphere.GetNextLevelForLowScore();
                    if (nextLevel == null) continue;
                    var dataRowView = DataTableD.DefaultView.AddNew();
                    dataRowView["id_karty"] = DbKartaMainRow.id;
                    dataRowView["id_group"] = test.IdGroup;
                    dataRowView["AgeForD"] = nextLevel.Age;
                    // The sphere is taken from the parent of the next level.
                    dataRowView["sfera"] = nextLevel.FindParent<Sphere>().Type;

                    // EndEdit commits the new row to the table with state Added.
                    dataRowView.EndEdit();
                }
            }
        }

        public override bool HasChanges()
        {
            // GetChanges returns null when nothing changed, and the null-conditional comparison
            // then evaluates to false.
            return base.HasChanges() || DataTableD?.GetChanges()?.Rows.Count > 0;
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            // Without a main card row nothing is written for this table.
            if (DbKartaMainRow == null) return;
            if (DataTableD?.Rows != null)
            {
                foreach (DataRow row in DataTableD.Rows)
                {
                    // Added rows are stamped again with the main row id as it stands after the
                    // base save.
                    if (row.RowState == DataRowState.Added)
                    {
                        row["id_karty"] = DbKartaMainRow.id;
                    }
                }
                using (var db = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var tableadapter =
                        new karta_korp_pre_a_gTableAdapter { Connection = db.Connection };
                    // The adapter writes inserts, updates and deletes according to each row's
                    // state.
                    tableadapter.Update((badanieDataSet.karta_korp_pre_a_gDataTable)DataTableD);
                }
            }
        }

        public override void Remove()
        {
            // Runs backwards because deleting an Added row removes it from the collection, which
            // would shift indices if going forwards.
            if (DataTableD?.Rows != null)
                for (var index = DataTableD.Rows.Count - 1; index >= 0; index--)
                {
                    DataTableD.Rows[index].Delete();
                }

            // Dropping the document forces BeforeShowEvent to rebuild it.
            Dokument = null;
            base.Remove();
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (KartaMainRowView == null) return;
            var dataTable = new badanieDataSet.karta_korp_pre_a_gDataTable();
            using (var db = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                var tableadapter =
                    new karta_korp_pre_a_gTableAdapter { Connection = db.Connection };
                // Loads only the rows belonging to the current main card row id.
                tableadapter.FillByIdKarty(dataTable, (int)KartaMainRowView["id"]);
            }

            // When nothing is stored, the current table is kept, and it may still be null;
            // PrepareData can then seed rows later.
            if (dataTable.Rows.Count == 0) return;
            DataTableD = dataTable;

            // A newly loaded table needs its own subscription, because the handler was attached to
            // the earlier table instance.
            DataTableD.RowChanged += DataTableD_RowChanged;
            UpdateReadOnlyWhenIsPositiveResult(null);
        }

        /// <summary>
        /// Kept so that the same help entry can later be removed from PomocDoKarty.
        /// </summary>
        private KartaElementPomocy _needFill;
        private DataTable dataTableD;

        public override void CreateHelp()
        {
            base.CreateHelp();
            if (CheckNeedFill())
            {
                // The entry is created once and then reused on later calls.
                _needFill ??= new KartaElementPomocy(
                    KartaElementPomocyTyp.Blad,
                    "txtCardNeedFillCategory",
                    new[] {$"{Badanie.TypBadaniaString}‑D"},
                    KartaElementPomocyMode.BrakKategorii,
                    KartaPomocyEnumsPriority.Normal);
                PomocDoKarty.Add(_needFill);
            }
            else
            {
                if (_needFill == null) return;
                PomocDoKarty.Remove(_needFill);
                _needFill = null;
            }
        }

        public bool CheckNeedFill()
        {
            // No table means nothing to fill.
            if (DataTableD == null) return false;
            var result = false;
            foreach (DataRow dataRow in DataTableD.Rows)
            {
                if (dataRow.RowState is DataRowState.Deleted or DataRowState.Detached) continue;
                var localSphere = dataRow["sfera"];
                // A value that is not a string, such as DBNull, gives null and the row is skipped.
                var ageForD = dataRow["AgeForD"] as string;
                var all0 = true;
                if (ageForD == null) continue;
                var ageInGlobalSphere = ((BadanieAC)Badanie).DocumentSchemaManager.
                    AgeCollection.Ages.FirstOrDefault(x => x.AgeCodeName == ageForD);
                if (ageInGlobalSphere == null) continue;
                // The age's position in the global age list sets how many P columns are checked:
                // index 2 checks P1, P2 and P3.
                var index = ((BadanieAC)Badanie).DocumentSchemaManager.AgeCollection.Ages.IndexOf(ageInGlobalSphere);
                if (index < 0) continue;
                for (int i = 0; i <= index; i++)
                {
                    if (string.IsNullOrWhiteSpace(dataRow[$"P{i + 1}"]?.ToString())) continue;
                    // A single null character is treated as empty, just like whitespace.
                    if (dataRow[$"P{i + 1}"].ToString() == "\0") continue;
                    all0 = false;
                    break;
                }

                // One row with all checked columns empty is enough to make the card need filling.
                result |= all0;
            }
            return result;
        }

        /// <summary>
        /// Explicit interface implementation that exposes the inherited main row through
        /// ICardAnalysis.
        /// </summary>
        BridaZa.Documents.badanieDataSet.karta_mainRow ICardAnalysis.DbKartaMainRow => DbKartaMainRow;
    }
}
