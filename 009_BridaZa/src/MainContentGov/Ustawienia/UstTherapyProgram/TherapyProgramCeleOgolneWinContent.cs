using System;
using System.Windows.Controls;
using System.Windows.Data;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentTherapy;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram
{
    /// <summary>
    /// The general goals of the therapy programme edited in the settings (AdvancedTherapyEditor's plan): one row
    /// per goal, its title, subtitle and recommendation editable in place.
    /// </summary>
    public class TherapyProgramCeleOgolneWinContent : UserControl
    {
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = true };
        private DocumentSchemaManager _documentSchemaManager;

        public TherapyProgramCeleOgolneWinContent(DocumentType documentType)
        {
            DocumentType = documentType;
            _grid.Columns.Add(new DataGridTextColumn { Header = "Cel ogólny", Binding = new Binding(nameof(TherapyProgramCelOgolny.Title)), Width = new DataGridLength(2, DataGridLengthUnitType.Star) });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Opis", Binding = new Binding(nameof(TherapyProgramCelOgolny.SubTitle)), Width = new DataGridLength(2, DataGridLengthUnitType.Star) });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Zalecane", Binding = new Binding(nameof(TherapyProgramCelOgolny.Zalecane)), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            Content = _grid;
        }

        /// <summary>The type of the programme: a new plan and an import are made for its study.</summary>
        public DocumentType DocumentType { get; set; }

        /// <summary>The plan on screen; setting it shows its goals.</summary>
        public DocumentSchemaManager DocumentSchemaManager
        {
            get => _documentSchemaManager;
            set
            {
                _documentSchemaManager = value;
                _grid.ItemsSource = value?.Therapy?.CeleOgolne;
            }
        }

        /// <summary>Brings the goal forward: selected and scrolled into view.</summary>
        public void ChangeContent(TherapyProgramCelOgolny celOgolny)
        {
            _grid.ItemsSource = DocumentSchemaManager?.Therapy?.CeleOgolne;
            _grid.SelectedItem = celOgolny;
            _grid.ScrollIntoView(celOgolny);
        }

        public void LoadAgeAndCategoryCollection(DocumentType studyType, int version)
        {
            LoadAgeAndCategoryCollectionB(DocumentSchemaManager, studyType, version, GetType());
            DocumentSchemaManager = DocumentSchemaManager;
        }

        /// <summary>
        /// The ages and categories of the study's definitions (version -1: the current ones) into the plan's
        /// manager, replacing those it held, so the plan's age and category ids resolve.
        /// </summary>
        public static void LoadAgeAndCategoryCollectionB(DocumentSchemaManager dsm, DocumentType studyType, int version, Type type)
        {
            dsm.AgeCollection.Ages.Clear();
            dsm.CategoryCollection.Categories.Clear();
            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(studyType, version), type))
                dsm.AgeCollection.AddAges(AgeCollection.Load(stream));
            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForCategoryFile(studyType, version), type))
                dsm.CategoryCollection.AddCategories(CategoryCollection.Load(stream));
        }
    }
}
