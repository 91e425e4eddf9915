using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BridaZa.MainContentGov.Badania.Utility.Model;
using BridaZa.MainContentGov.Badania.Utility.Model.Manager;
using BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram
{
    /// <summary>
    /// The settings' therapy-programme editor as a model of <see cref="UstawieniaModelContentManager"/>: the
    /// programme type to edit, its general goals (TherapyProgramCeleOgolneWinContent) and, on the top bar, the
    /// commands of AdvancedTherapyEditor (new goal, open/save the programme file, CSV import/export, the
    /// script and the reader's texts).
    /// </summary>
    public class ModelTherapyProgramEditor : IModel, IModelMenu
    {
        /// <summary>The therapy programmes the program opens (the document factory's PT types).</summary>
        private static readonly DocumentType[] ProgrammeTypes = { DocumentType.PTRP, DocumentType.PTLD, DocumentType.PTSF, DocumentType.PTGS };

        private readonly AdvancedTherapyEditor _editor = new AdvancedTherapyEditor();
        private readonly TherapyProgramCeleOgolneWinContent _celeOgolne = new TherapyProgramCeleOgolneWinContent(ProgrammeTypes[0]);

        public ModelTherapyProgramEditor(UstawieniaModelContentManager modelWindowManager)
        {
            ModelWindowManager = modelWindowManager;
            _editor.CeleOgolneWinContent = _celeOgolne;

            var types = new ComboBox { ItemsSource = ProgrammeTypes, SelectedIndex = 0, Margin = new Thickness(4) };
            // Another type starts with no plan: New builds the empty plan of that type's study.
            types.SelectionChanged += (s, e) =>
            {
                _celeOgolne.DocumentType = (DocumentType)types.SelectedItem;
                _celeOgolne.DocumentSchemaManager = null;
            };
            var panel = new DockPanel();
            DockPanel.SetDock(types, Dock.Top);
            panel.Children.Add(types);
            panel.Children.Add(_celeOgolne);
            Content = panel;

            TopMenu = new Dictionary<string, ICommand>
            {
                ["NOWY CEL"] = _editor.NewPlanCommand,
                ["OTWÓRZ"] = _editor.LoadPlanCommand,
                ["ZAPISZ"] = _editor.SavePlanCommand,
                ["ZAPISZ JAKO"] = _editor.SavePlanAsCommand,
                ["IMPORT CSV"] = _editor.ImportPlanCommand,
                ["EKSPORT CSV"] = _editor.ExportPlanCommand,
                ["SCENOPIS"] = _editor.ScenopisPlanSaveCommand,
                ["LEKTOR"] = _editor.LectorPlanSaveCommand,
                ["WYCZYŚĆ"] = _editor.ClearPlanCommand,
            };
            BottomMenu = new Dictionary<string, ICommand>
            {
                ["WRÓĆ"] = ((UstawieniaDockWindow)modelWindowManager.Parent).BtBackMenu
            };
        }

        public ModelContentManager ModelWindowManager { get; }
        public FrameworkElement Content { get; }
        public Dictionary<string, ICommand> TopMenu { get; }
        public Dictionary<string, ICommand> BottomMenu { get; }
        public string Title => "Karty programów terapii";
        public string ShortTitle => "Programy terapii";

        /// <summary>Shows the goals of the plan the editor holds now (a file opened or a plan cleared).</summary>
        public void Refresh()
        {
            _celeOgolne.DocumentSchemaManager = _celeOgolne.DocumentSchemaManager;
        }
    }
}
