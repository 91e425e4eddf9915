/*
 * Builds the on-screen card documents for a KOJR study: one card per development sphere, plus a
 * summary card. KartaBadaniaKOJR finds its sphere by type and lays out a header, ID fields, one
 * RegionView per region, a comments box and a footer. Its results go in and out as a serialized
 * string dictionary, and the last loaded or saved copy serves as the baseline for HasChanges.
 * KartaBadaniaKOJRP will not show until every sphere is complete. It keeps one karta_korp_p row
 * per card, loaded and saved through a table adapter, and fills three description texts by joining
 * the summaries of all spheres.
 */
using DalbeBex.Common.Xml;
using DalbeBex.Content.Documents;
using BadanieContents = BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Studies.StudyKOJR.Cards.CardP;
using BridaZa.Documents.Studies.StudyKOJR.Cards.Views;
using BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements;
using BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Sekcje;
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards
{
    class KartaBadaniaKOJR : KartaBadania, IKartaGeneral, IKartaExtensionData
    {
        /// <summary>
        /// Baseline copy of the sphere results. It stays null until SetExtensionData or
        /// SaveCardToBase fills it, and while it is null HasChanges skips the sphere comparison.
        /// </summary>
        private Dictionary<string, string> _orgExtensionCardData = null;
        public Sphere Sphere { get; private set; }
        /// <summary>
        /// PrepareDocument appends one view per region, and the views are kept for as long as the
        /// card exists.
        /// </summary>
        private List<RegionView> _regionsView = new List<RegionView>();

        public KartaBadaniaKOJR(BadanieKOJR badanie, string kartaCode, string title, string sphereType) : base(badanie, kartaCode, title, 0)
        {
            // The sphere is looked up once by its type, and the card title becomes "Type:
            // TitleShort".
            Sphere = ((BadanieKOJR)Badanie).DocumentSchemaManager.FindSphereBy(sphereType);
            Title = Sphere.Type + ": " + Sphere.TitleShort;
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // The document is built only on the first show. Later shows reuse it, so controls and
            // bindings are not recreated.
            if (Dokument == null)
            {
                PrepareDocument();
            }

            BadanieContent = Dokument;
            return BadanieContent;
        }

        public override void PrepareDocument()
        {
            // The order of the AddSekcje calls sets the page order: header, ID fields, regions,
            // comments, footer.
            Dokument = new KDokumentWithAutoDataContext(this);
            var pageHeader = new PageHeader(this)
            {
                PageCode = GetTitleShordCardCode(),
                PageTitle = Sphere.Title
            };
            Dokument.AddSekcje(pageHeader.GetKSekcja(), null);
            Dokument.AddSekcje(new CardDocumentId() { DataContext = this }.GetListOfSekcje());
            foreach (var region in Sphere.Regions)
            {
                var regSekcjaList = new RegionView(region);
                _regionsView.Add(regSekcjaList);
                // Region sections are added with this card as the second argument, while the
                // header and footer pass null.
                Dokument.AddSekcje(regSekcjaList.GetKSekcje(), this);
            }

            var sekcja_EndDocElement = new CardComments();
            // A two-way binding, so text typed in the comments box is written straight into
            // Sphere.Comments.
            Binding b1 = new Binding("Comments") { Source = Sphere, Path = new PropertyPath("Comments"), Mode = BindingMode.TwoWay };
            sekcja_EndDocElement.SferaUwagi.SetBinding(System.Windows.Controls.TextBox.TextProperty, b1);
            var kSekcjaEndDoc = sekcja_EndDocElement.GetSekcja();
            kSekcjaEndDoc.OptionsStarHeight = 1;
            kSekcjaEndDoc.ControlElement.Margin = new System.Windows.Thickness(0.0, 0.0, 0.0, 5.0);
            Dokument.AddSekcje(kSekcjaEndDoc);

            var pageFooter = new PageFooter()
            {
                PageCode = pageHeader.PageCode
            };

            Dokument.AddSekcje(pageFooter.GetKSekcja(false, true), null);

            // Pages are laid out only after every section has been added.
            Dokument.CreatePages(false);
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            // After the base save, the baseline is reset to the current sphere results, so
            // HasChanges stops reporting these values as changed. An existing dictionary is
            // cleared first so that keys no longer produced do not remain.
            if (_orgExtensionCardData != null)
            {
                _orgExtensionCardData.Clear();
            }
            else
            {
                _orgExtensionCardData = new Dictionary<string, string>();
            }
            Sphere.GetResults(_orgExtensionCardData);
        }

        #region IExtensionData

        /// <summary>
        /// The sphere object itself is the card's extension data.
        /// </summary>
        public IExtensionCardData ExtensionCardData => Sphere;

        public void CreateExtensionData() 
        { 
        }
        public string GetExtensionData()
        {
            // Returns null when there is no sphere; otherwise the current results are serialized
            // as a string-to-string dictionary.
            if(Sphere != null)
            {
                Sphere.AcceptChanges();
                var data = new Dictionary<string, string>();
                Sphere.GetResults(data);
                return MultiDataContractSerializer.Serialize(data);
            }
            return null;
        }
        public void SetExtensionData(string data)
        {
            // Null, empty or whitespace input is ignored, leaving the sphere and the baseline as
            // they were. Otherwise the same deserialized dictionary is both loaded into the sphere
            // and kept as the baseline.
            if (!string.IsNullOrWhiteSpace(data))
            {
                _orgExtensionCardData = MultiDataContractSerializer.Deserialize<Dictionary<string, string>>(data);
                Sphere.SetResults(_orgExtensionCardData);
            }
        }

        public override bool HasChanges()
        {
            // Without both a sphere and a baseline, only the base check decides.
            if(Sphere != null && _orgExtensionCardData != null)
            {
                var newValues = new Dictionary<string, string>();
                Sphere.GetResults(newValues);
                // Any difference in count or key sequence counts as a change. For example, a
                // baseline {a, b} against current {a, b, c} returns true. Keys are compared in
                // enumeration order.
                if(newValues.Count()!=_orgExtensionCardData.Count() || !newValues.Keys.SequenceEqual(_orgExtensionCardData.Keys))
                {
                    return true;
                }
                // The keys already match here, so the indexer finds every key. Any single
                // differing value makes the card changed.
                var changes = newValues.Where(entry => _orgExtensionCardData[entry.Key] != entry.Value);
                if(changes.ToDictionary(entry=>entry.Key, entry=>entry.Value).Count()>0)
                {
                    return true;
                }
            }
            // Reached when the sphere values match or cannot be compared, leaving the decision to
            // the base card.
            return base.HasChanges(); 
        }

        #endregion IExtensionData
    }

    class KartaBadaniaKOJRP : KartaBadania, IKartaGeneral
    {
        /// <summary>
        /// Typed access to the study, used to reach its sphere schema.
        /// </summary>
        protected BadanieKOJR _badanieKOJR => (BadanieKOJR)Badanie;

        KSekcja_KOJRP _sekcja_kojr_p;
        badanieDataSet.karta_korp_pDataTable _tableKojrP;
        /// <summary>
        /// The single karta_korp_p row for this card. It stays null until CreateDBData adds one or
        /// LoadCardFromBase finds one.
        /// </summary>
        DataRowView _rowViewKojrP;
        /// <summary>
        /// Wraps the same row and receives the generated summary texts that the description
        /// controls show.
        /// </summary>
        CardP_desciption resetDescription;

        public KartaBadaniaKOJRP(BadanieKOJR badanie, string kartaCode, string title) : base(badanie, kartaCode, title, 0)
        {
            // The table belongs to the study's shared dataset, so loads and saves act on that
            // dataset.
            _tableKojrP = badanie.datasetBadanie.karta_korp_p;
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // Every sphere that still needs completing is collected, and a message box is shown
            // instead of the document. One sphere gives the singular message; for example, spheres
            // A and B give "KOJR-A, KOJR-B" with the plural message.
            var spheresNotComplete = new List<string>();
            foreach(var sphere in _badanieKOJR.DocumentSchemaManager.Spheres)
            {
                if(sphere.NeedCompleteSphere())
                {
                    spheresNotComplete.Add(sphere.Type);
                }
            }
            if(spheresNotComplete.Count == 1)
            {
                return new BadanieContents.BCC_MessageBox("Nie można wyświetlić karty KOJR-P, ponieważ karta KOJR-" + spheresNotComplete.First() + " nie jest prawidłowo wypełniona.");
            }
            else if(spheresNotComplete.Count > 1)
            {
                return new BadanieContents.BCC_MessageBox("Nie można wyświetlić karty KOJR-P, ponieważ karty KOJR-" + string.Join(", KOJR-", spheresNotComplete) + " nie są prawidłowo wypełnione.");
            }

            // Unlike the sphere cards, this document is rebuilt on every show.
            PrepareDocument();
            BadanieContent = Dokument;
            return BadanieContent;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();
            // Cleared so the old document is no longer the shown content while the new one is
            // built.
            BadanieContent = null;
            CreateAndClearDocument();
            // Uses the section list from KSekcja_KOJRP, where a description header and the body
            // after it form one section.
            Dokument.AddSekcje(_sekcja_kojr_p.GetListOfSection(), null, false);
            // The footer creator is set before CreatePages runs.
            Dokument.FooterCreator = FooterCreator;
            Dokument.CreatePages(false);
        }

        public override bool CreateDBData()
        {
            bool result = base.CreateDBData();
            // A row is created only when none exists yet. It is linked to the main card through
            // id_karty and committed to the table with EndEdit, and the method then reports true.
            // The summaries are refreshed on every call.
            if (_rowViewKojrP == null)
            {
                _rowViewKojrP = _tableKojrP.DefaultView.AddNew();
                _rowViewKojrP["id_karty"] = DbKartaMainRow["id"];
                _rowViewKojrP.EndEdit();

                resetDescription = new CardP_desciption(_rowViewKojrP);
                result = true;
            }
            UpdateResetDescription();
            return result;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (DbKartaMainRow != null)
            {
                // Fills the table with the rows whose id_karty matches this card's main row.
                using (IDatabaseUse databaseUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var sqlAdapter = new badanieDataSetTableAdapters.karta_korp_pTableAdapter()
                    {
                        Connection = databaseUse.Connection
                    };
                    sqlAdapter.FillByIdKarty(_tableKojrP, (int)DbKartaMainRow["id"]);

                }
                // Only the first matching row is used, and it is marked as holding loaded data.
                // When none match, the row and description stay as they were.
                if(_tableKojrP.Count>0)
                {
                    _rowViewKojrP = _tableKojrP.DefaultView[0];
                    resetDescription = new CardP_desciption(_rowViewKojrP);
                    resetDescription.HasFillData = true;
                    UpdateResetDescription();
                }
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            // Saves only when both the main row and the KOJR-P row exist. Update writes the
            // pending changes of the whole table.
            if (DbKartaMainRow != null && _rowViewKojrP != null)
            {
                using (IDatabaseUse databaseUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var sqlAdapter = new badanieDataSetTableAdapters.karta_korp_pTableAdapter()
                    {
                        Connection = databaseUse.Connection
                    };
                    sqlAdapter.Update(_tableKojrP);
                }
            }
        }

        private void CreateAndClearDocument()
        {
            // Each call creates a new document and a new section control. The control takes the
            // row as its data context.
            Dokument = new KDokumentWithAutoDataContext(this);
            var pageHeader = new PageHeader(this, "PODSUMOWANIE")
            {
                PageCode = TitleShortCode
            };
            Dokument.AddSekcje(new KSekcja(pageHeader, true));
            _sekcja_kojr_p = new KSekcja_KOJRP() { DataContext = _rowViewKojrP };

            // These description controls bind to the generated texts instead of the row.
            _sekcja_kojr_p.swr.DataContext = resetDescription;
            _sekcja_kojr_p.PositiveResultBody.DataContext = resetDescription;
            _sekcja_kojr_p.sorlf.DataContext = resetDescription;
            _sekcja_kojr_p.sorsf.DataContext = resetDescription;
            _sekcja_kojr_p.wn1.DataContext = resetDescription;
            _sekcja_kojr_p.wn2.DataContext = resetDescription;

            _sekcja_kojr_p.DanePacjenta.Badanie = Badanie;
        }

        private void UpdateResetDescription()
        {
            // Each of the three texts is rebuilt from the current summaries of all spheres.
            RefreshPositiveResult();
            RefreshPositiveWithNegativeResult();
            RefreshNegativeResult();
        }

        private void RefreshPositiveResult()
        {
            // Each sphere appends its part through the ref string. The introduction is added only
            // when something was appended, so with no matching regions the field is set to an
            // empty string.
            var summary = "";
            foreach(var sphere in _badanieKOJR.DocumentSchemaManager.Spheres)
            {
                sphere.GetSummary(SummaryFieldTypeEnum.CorrectRegions, ref summary);
            }
            if(summary!="")
            {
                summary = "Dziecko funkcjonuje prawidłowo we wszystkich ocenianych grupach zachowań w obszarach w obrębie poniższych sfer rozwoju: \n\n" 
                    + summary;
            }
            resetDescription.sprReset = summary;
        }

        private void RefreshPositiveWithNegativeResult()
        {
            // Same pattern as RefreshPositiveResult, but for incorrect regions that still contain
            // correct behaviors. The result goes to sorlfReset.
            var summary = "";
            foreach (var sphere in _badanieKOJR.DocumentSchemaManager.Spheres)
            {
                sphere.GetSummary(SummaryFieldTypeEnum.IncorrectRegionsWithCorrectBehaviors, ref summary);
            } 
            if(summary!="")
            {
                summary = "U dziecka wyróżniono także prawidłowe grupy zachowań w obszarach w obrębie sfer rozwoju, w których wystąpiły nieprawidłowości: \n\n" 
                    + summary;
            }
            resetDescription.sorlfReset = summary;
        }

        private void RefreshNegativeResult()
        {
            // Same pattern, but for incorrect regions. The result goes to sorsfReset.
            var summary = "";
            foreach (var sphere in _badanieKOJR.DocumentSchemaManager.Spheres)
            {
                sphere.GetSummary(SummaryFieldTypeEnum.IncorrectRegions, ref summary);
            }
            if (summary != "")
            {
                summary = "Dziecko przejawia nieprawidłowe zachowania w następujących obszarach w obrębie poniższych sfer rozwoju: \n\n" 
                    + summary;
            }
            resetDescription.sorsfReset = summary;
        }
    }
}
