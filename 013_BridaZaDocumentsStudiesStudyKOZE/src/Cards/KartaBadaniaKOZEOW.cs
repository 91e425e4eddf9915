/*
 * Builds, loads, saves and evaluates the KOZE-OW card of a study. The card keeps one row in
 * karta_koze_ow for the age range and comments, and one karta_ac row per sphere for the A1–A6 test
 * results. PrepareDocument sets the age range, then GetCurrentAge picks the age level and sets
 * Title. It then lays out a header, the identifier sections, one test group per sphere level for
 * that age, a comments section and a footer. AnalizujWyniki and each level's analysis callback
 * read the same karta_ac rows through DataRowAnalyse. The AdditionalTestSixFields list is kept
 * across rebuilds and is accepted after each save.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Database;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Studies.General.Cards.Tests.Elements;
using BridaZa.Documents.Studies.StudyKOZE.Converters;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using System.Data;
using System.Windows.Controls;
using KDocuments.BridaZa.Schema.DocumentElements;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards.Tests;
using BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards
{
    class KartaBadaniaKOZEOW : KartaBadania
    {
        private badanieDataSet.karta_koze_owDataTable _dataTableOW;
        /// <summary>
        /// The single karta_koze_ow row of this card. It is created by PrepareDocument or taken
        /// from the database by LoadCardFromBase, and it is set to null by Remove.
        /// </summary>
        private DataRowView _rowViewOW;
        /// <summary>
        /// The age range as a string code. It stays empty until UpdatePrzedzialWiekowy fills it,
        /// and Remove clears it again.
        /// </summary>
        public string CurrentPrzedzialWiekowy { get; private set; }
        private CardDocumentId _documentId;

        /// <summary>
        /// Holds at most one entry per sphere type, keyed by Sphere. Because the list outlives a
        /// PrepareDocument call, a rebuild reuses the existing entries and their change state.
        /// </summary>
        internal List<AdditionalTestSixField> AdditionalTestSixFields = new List<AdditionalTestSixField>();
        
        public KartaBadaniaKOZEOW(BadanieKOZE badanie) : base(badanie, "KZ-OW", "KOZE-OW")
        {
            CurrentPrzedzialWiekowy = "";
            _dataTableOW = (badanieDataSet.karta_koze_owDataTable)badanie.datasetBadanie.Tables["karta_koze_ow"];
        }

        protected BadanieKOZE _badanieKOZE => (BadanieKOZE)Badanie;

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // Without the age metric no age range can be derived. In that case the message is
            // returned without being stored in BadanieContent.
            if(((BadanieKOZE)Badanie).KozeWiekMetryka == null)
                return new BCC_MessageBox("Błąd przy generowaniu KOZE-OW. Brak zdefiniowanego poziomu wiekowego.");

            if (Dokument == null)
                PrepareDocument();
            
            // A document is built only when it is still missing. The message appears only if no
            // document exists and no age range could be set.
            if(Dokument == null && CurrentPrzedzialWiekowy.Trim().Length == 0) { 
                var ret2 =  new BCC_MessageBox("Karta KOZE-OW nie jest dostępna dla danego przedziału wiekowego.");
                BadanieContent = ret2;
                return BadanieContent;
            }

            BadanieContent = Dokument;
            return BadanieContent;
        }

        /// <summary>
        /// Ignores detached and deleted rows and matches on this card's id and the sphere. With
        /// create false it can return null, and AnalizujWyniki relies on that to skip spheres that
        /// have no row yet.
        /// </summary>
        internal badanieDataSet.karta_acRow GetDataRow(string sphere, bool create = false)
        {
            badanieDataSet.karta_acRow ret = Badanie.datasetBadanie.karta_ac.FirstOrDefault(x =>
                 x.RowState != DataRowState.Detached && x.RowState != DataRowState.Deleted && x.Id_karty == DbKartaMainRow.id && x.Sphere == sphere);
            if (ret == null)
            {
                if(create)
                {
                    ret = Badanie.datasetBadanie.karta_ac.Newkarta_acRow();
                    ret.Id_karty = DbKartaMainRow.id;
                    ret.Sphere = sphere;
                    Badanie.datasetBadanie.karta_ac.Addkarta_acRow(ret);
                }
            }

            return ret;
        }

        private DataRowACAnalyse DataRowAnalyse(DataRow row)
        {
            DataRowACAnalyse ret = new DataRowACAnalyse();
            // A missing or removed row gives an empty analysis, with zero counts and no flags set.
            if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return ret;
            for (int i = 0; i < 5; i++)
            {
                // Columns A1_result to A5_result are read case-insensitively. "+" counts as
                // positive, "-" or "D" counts as negative, and anything else, including null or
                // empty, marks the group incomplete. A "+" in the extension attempt, A6_result,
                // sets the extension flag without counting among the five.
                string dataRow = row[$"A{i + 1}_result"]?.ToString()?.ToUpper();
                switch (dataRow)
                {
                    case "+":
                        ret.Positive ++;
                        break;
                    case "-":
                    case "D":
                        ret.Negative ++;
                        break;
                    default:
                        ret.NoComplete = true;
                        break;
                }

                // The check runs only on the last pass of the loop, so A6_result is read once per
                // row.
                if (i == 4 && row["A6_result"]?.ToString()?.ToUpper() == "+")
                {
                    ret.HasExtensionPositive = true;
                }
            }
            return ret;
        }

        private void NewSphereResultAnalyse(Level level, out int score, out LevelState state)
        {
            // An analysis with no results at all leaves the defaults: Warning and a score of 0.
            score = 0;
            state = LevelState.Warning;
            var dataRowAnalyse = DataRowAnalyse(level.DataRowView.Row);

            // The positive threshold shown for both sexes becomes 6 when the extension attempt is
            // positive. Otherwise it is 5.
            if (dataRowAnalyse.HasExtensionPositive)
            {
                level.ResultPositiveWomen = 6;
                level.ResultPositiveMen = 6;
            }
            else
            {
                level.ResultPositiveWomen = 5;
                level.ResultPositiveMen = 5;
            }


            if (dataRowAnalyse.HasAnyResult )
            {
                if(dataRowAnalyse.NoComplete)
                {
                    state = LevelState.Error;
                    // An incomplete group reports Error with the marker score -3. A complete group
                    // scores its count of "+" results. For example, "+","+","-","+","D" gives
                    // Normal with a score of 3.
                    score = -3;
                }
                else
                {
                    state = LevelState.Normal;
                    score = dataRowAnalyse.Positive;
                }

            }

        }

        private Age GetCurrentAge()
        {
            int przedzialwiekwyInt = PoziomWiekowyKOZE.ConvertStringToInt(CurrentPrzedzialWiekowy);
            // The range number is capped at the last valid count, and 4 is then folded into 3. For
            // example, with five ages, range 4 becomes 3, selects Ages[2] and gives the title
            // "KOZE-OW3".
            if (przedzialwiekwyInt >= _badanieKOZE.DocumentSchemaManager.AgeCollection.Ages.Count)
                przedzialwiekwyInt = _badanieKOZE.DocumentSchemaManager.AgeCollection.Ages.Count - 1;
            if (przedzialwiekwyInt == 4)
                przedzialwiekwyInt = 3;

            if (_rowViewOW.Row.RowState == DataRowState.Deleted || _rowViewOW.Row.RowState == DataRowState.Detached)
                return null;
            // The age number is written back into the OW row only when it differs, so an unchanged
            // row is not edited.
            if (_rowViewOW["age"] == null || (int)_rowViewOW["age"] != przedzialwiekwyInt)
            {
                _rowViewOW["age"] = przedzialwiekwyInt;
            }

            // The range number is 1-based, so 1 selects Ages[0]. Math.Max keeps a range of 0 on
            // the first age as well.
            Age age = _badanieKOZE.DocumentSchemaManager.AgeCollection.Ages[Math.Max(0, przedzialwiekwyInt - 1)];

            // This method sets Title as a side effect. PrepareDocument calls it before building
            // the page header, which reads Title.
            Title = "KOZE-OW" + (_badanieKOZE.DocumentSchemaManager.AgeCollection.Ages.IndexOf(age) + 1).ToString();

            return age;
        }

        private void UpdatePrzedzialWiekowy()
        {
            string oldCurrentPrzedzial = PoziomWiekowyKOZE.ConvertIntToString(PoziomWiekowyKOZE.PrzedzialWiekowy(((BadanieKOZE)Badanie).KozeWiekMetryka));
            // The code is taken from the age metric only while it is still empty. Once set, it
            // stays fixed until Remove clears it.
            if (CurrentPrzedzialWiekowy != oldCurrentPrzedzial && CurrentPrzedzialWiekowy.Trim().Length == 0)
            {
                CurrentPrzedzialWiekowy = oldCurrentPrzedzial;
            }
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            // Creates the card's OW row linked to the main card id when neither LoadCardFromBase
            // nor an earlier call has provided one.
            if (_rowViewOW == null)
            {
                _rowViewOW = _dataTableOW.DefaultView.AddNew();
                _rowViewOW["id_kartyMain"] = DbKartaMainRow["id"];
                _rowViewOW.EndEdit();
            }

            // The age range must be set before GetCurrentAge converts it.
            UpdatePrzedzialWiekowy();
            Age currentAge = GetCurrentAge();

            PageHeader pageHeaderFuction = new PageHeader(this)
            {
                PageCode = Title,
                PageTitle = PoziomWiekowyKOZE.ConvertToTitleKOZEOW(CurrentPrzedzialWiekowy),
            };
            pageHeaderFuction.PageId = _badanieKOZE.CurrentBadanieRow["ordinal_study_number"].ToString();

            _documentId = new CardDocumentId() { DataContext = this };

            Dokument = new KDokumentWithAutoDataContext(this) { CanPrint = true };
            Dokument.AddSekcje(pageHeaderFuction.GetKSekcja(), null);
            Dokument.AddSekcje(_documentId.GetListOfSekcje(), null);

            RefreshDataContent();
            int testsCount = 0;
            foreach (Sphere sphere in _badanieKOZE.DocumentSchemaManager.Spheres)
            {
                // Only levels whose Age matches the chosen age code are placed. Each of them
                // counts as one test for page breaking.
                foreach (Level level in sphere.Levels.Where(x => x.Age == currentAge.AgeCodeName))
                {
                    testsCount++;
                    var sixFieldOf = AdditionalTestSixFields.FirstOrDefault(x => x.Sphere == sphere.Type);
                    if (sixFieldOf == null)
                    {
                        sixFieldOf = new AdditionalTestSixField()
                        {
                            Level = level
                        };
                        AdditionalTestSixFields.Add(sixFieldOf);
                    }

                    // The card's own scoring replaces the level's analysis function. The callback
                    // reads the karta_ac row assigned to the level on the next lines.
                    level.SetNewAnalisysFunction(NewSphereResultAnalyse);
                    
                    // Creates the sphere's karta_ac row if it is missing, so every level shown has
                    // a row to bind its inputs to.
                    var dataRow = GetDataRow(level.FindParent<Sphere>()?.Type, true).GetDataRowView();
                    level.DataRowView = dataRow;
                    var testElementDescription = new KSekcja_TestElementDescription() { DataContext = sixFieldOf };

                    var sphereGroup = new SphereGroup(level, dataRow, null, testElementDescription, new GridLength(1, GridUnitType.Star));
                    sphereGroup.ShowAge = Visibility.Collapsed;
                    var panel = sphereGroup.GetListOfSekcje();

                    // Page breaks come before the 5th and 10th tests, with OptionsNewPageBefore
                    // set to 2 and 3.
                    if (testsCount == 5 || testsCount == 10)
                    {
                        {
                            if(panel.Count>0)
                                panel[0].OptionsNewPageBefore = 1 + (testsCount / 5);
                        }
                    }

                    Dokument.AddSekcje(panel, null, false);
                }
            }

            //Wnioski i Zalecenia
            {
                CardComments cardComments = new CardComments();
                // The comments text is bound to the comments column of the OW row.
                cardComments.BindUwagiText(_rowViewOW, "comments");
                KSekcja sekcja1 = cardComments.GetSekcja(false);
                sekcja1.ControlElement.Margin = new Thickness(0, 5, 0, 5);
                sekcja1.OptionsStarHeight = 30;
                Dokument.AddSekcje(sekcja1, null);
            }

            //Stopka strony
            {
                // The footer repeats the header's page code, which is the age-specific Title.
                PageFooter stopkaStrona = new PageFooter() { PageCode = pageHeaderFuction.PageCode };
                Dokument.AddSekcje(stopkaStrona.GetKSekcja(false, true), null);
            }
            // The pages are laid out only after every section has been added.
            Dokument.CreatePages();
        }

        public  void RefreshDataContent()
        {
            // Returns at once when the identifier section has not been created yet.
            if (_documentId == null)
                return;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (KartaMainRowView != null)
            {
                var ckaRow = Badanie.datasetBadanie.karta_ac.Where(x => 
                                    x.RowState != DataRowState.Detached && x.RowState != DataRowState.Deleted && x.Id_karty == DbKartaMainRow.id);
                if (ckaRow == null)
                    return;
                
                // The connection from the factory is released when the using block ends.
                using (var acces =  Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var tablaAdapter = new badanieDataSetTableAdapters.karta_koze_owTableAdapter { Connection = acces.Connection };
                    tablaAdapter.FillByIdKarty(_dataTableOW, (int)DbKartaMainRow["id"]);
                }

                // Only the first loaded OW row is used. Its stored age number is pushed back into
                // the study as the age metric before the age range is set.
                if (_dataTableOW.Count > 0)
                {
                    _rowViewOW = _dataTableOW.DefaultView[0];
                    ((BadanieKOZE)Badanie).SetKozeWiekMetryka((int)_rowViewOW["age"]);
                }

                UpdatePrzedzialWiekowy();
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            // The OW table is written only when both the main card row and the OW row exist. The
            // six-field entries are accepted only after that write.
            if (DbKartaMainRow != null && _rowViewOW != null)
            {
                using (var acces = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var tablaAdapter = new badanieDataSetTableAdapters.karta_koze_owTableAdapter { Connection = acces.Connection };
                    tablaAdapter.Update(_dataTableOW);
                }
                AcceptChanged();
            }
        }

        public override void Remove()
        {
            if (_rowViewOW != null)
            {
                // Deleting the row view marks the OW row for deletion. Clearing the age range lets
                // the next PrepareDocument take it from the age metric again.
                _rowViewOW.Delete();
                _rowViewOW = null;
            }
            CurrentPrzedzialWiekowy = "";
            base.Remove();
        }

        internal ResultAnalyse AnalizujWyniki()
        {
            ResultAnalyse ret = new ResultAnalyse();
            // A card without an OW row returns an empty analysis.
            if (_rowViewOW == null)
                return ret;

            var age = GetCurrentAge();
            foreach (var sphere in _badanieKOZE.DocumentSchemaManager.Spheres) 
            {
                string testType = sphere.Type;

                var dataRow = GetDataRow(testType);
                // A sphere with no karta_ac row is left out of every category list.
                if (dataRow == null)
                    continue;
                var dataRowAnalyse = DataRowAnalyse(dataRow);

                ResultAnalyseElement resultAnalyseElement = new ResultAnalyseElement(testType, sphere.Levels.Where(x => x.Age == age.AgeCodeName).FirstOrDefault());
                // The categories are checked in order, and each sphere lands in the first that
                // applies. For example, "+","+","-","+","+" goes into SphereNextStep and also
                // SphereNegativeWithAnyPositiveResult.
                if(!dataRowAnalyse.HasAnyResult)
                {
                    ret.SphereEmpty.Add(resultAnalyseElement);
                    continue;
                }
                if (dataRowAnalyse.NoComplete)
                {
                    ret.SphereNotComplete.Add(resultAnalyseElement);
                    continue;
                }

                if (dataRowAnalyse.Negative > 0)
                {
                    ret.SphereNextStep.Add(resultAnalyseElement);
                    if(dataRowAnalyse.Positive > 0)
                    {
                        ret.SphereNegativeWithAnyPositiveResult.Add(resultAnalyseElement);
                    }
                    continue;
                }

                // At this point the group is complete and has no negatives, so all five results
                // were "+".
                if (dataRowAnalyse.Negative == 0)
                {
                    ret.SphereEndStudy.Add(resultAnalyseElement);
                    continue;
                }
            }

            return ret;
        }

        public bool IsChanged
        {
            get
            {
                // Reports only the six-field entries. Changes to the OW row or the karta_ac rows
                // are not counted here.
                return AdditionalTestSixFields.Any(x => x.IsChanged);
            }
        }

        public void AcceptChanged()
        {
            foreach (var item in AdditionalTestSixFields.Where(x => x.IsChanged))
            {
                item.AcceptChanged();
            }
        }
    }
}
