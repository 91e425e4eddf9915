using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.Authentication.Users.ChangeFunctionality;
using BridaZa.Stuff.Services;

namespace BridaZa.MainContentGov.Ustawienia
{
    /// <summary>
    /// Settings panel "Uprawnienia": the permission matrix, one row per functionality and one
    /// column per role (FunctionalityModelView). Saving publishes the change that reloads the
    /// principal's permissions.
    /// </summary>
    public partial class DockSettingPermission : UserControl, IDockWindowContentSetting
    {
        private readonly IDockWindowContentSetting _mainContent;

        public FunctionalityModelView ViewModel { get; }
        public bool CanChange => true;
        public string Title => "Uprawnienia";
        public string ShortTitle => "Uprawnienia";
        /// <summary>
        /// Both the parent and the owning window are the settings content passed in.
        /// </summary>
        IDockWindowContentSetting IDockWindowContentSetting.Parent => _mainContent;
        public MenuBarModelView TopMenuBar { get; } = new MenuBarModelView(Dock.Top);
        public MenuBarModelView BottomMenuBar { get; } = new MenuBarModelView(Dock.Bottom);
        public IDockWindowContent OwnerDockWindow => _mainContent;
        public DockWindow DockWindow { get; private set; }

        /// <summary>
        /// The data is loaded and set as DataContext before InitializeComponent, so the XAML
        /// bindings resolve against loaded data.
        /// </summary>
        public DockSettingPermission(IBridaZaWindow bridaZaWindow, IDockWindowContentSetting mainContent)
        {
            _mainContent = mainContent;
            ViewModel = new FunctionalityModelView(bridaZaWindow.DatabaseProvider);
            ViewModel.LoadData();
            DataContext = ViewModel;
            // Saving goes only through the view model's SaveCommand.
            BottomMenuBar.AddItem(new ButtonItem() { Command = ViewModel.SaveCommand, Text = "ZAPISZ" }, MenuPositionEnum.Right);
            InitializeComponent();
        }

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
            return this;
        }

        public void BeforeChangeContent() { }
        public void CloseContent() { }

        /// <summary>
        /// Id and Group stay hidden; each role column shows the three-state Value of the role's
        /// row (empty: the role's default applies), disabled for roles that are not editable.
        /// </summary>
        private void Grid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Columns the view model hides are cancelled before any other handling.
            if (ViewModel.DontShowColumn(e.PropertyName))
            {
                e.Cancel = true;
                return;
            }
            // Columns whose value is not a DataRowView, i.e. not a role, are kept as generated.
            if (e.PropertyType != typeof(DataRowView))
                return;
            var check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetValue(ToggleButton.IsThreeStateProperty, true);
            check.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            // Enabled state is fixed when the template is built, from the generated column's
            // IsReadOnly.
            check.SetValue(IsEnabledProperty, !e.Column.IsReadOnly);
            // The path indexes the row by the role's column, then that role's row by Value. Three
            // states let the user clear a value, and each click is written at once.
            check.SetBinding(ToggleButton.IsCheckedProperty, new Binding($"[{e.PropertyName}][Value]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, TargetNullValue = null });
            // The header is the role's property name. The template has no editing template; the
            // check box edits through its own binding.
            e.Column = new DataGridTemplateColumn { Header = e.PropertyName, CellTemplate = new DataTemplate { VisualTree = check } };
        }
    }
}
