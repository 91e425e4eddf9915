using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Users;
using Prism.Commands;

namespace BridaZa.MainContentGov.Ustawienia.SystemSetting
{
    /// <summary>
    /// Settings panel "Parametry systemu": the program-wide options (options table) that the program reads
    /// through the user settings when a user has not set his own value. Editing needs SystemSettingEdit.
    /// </summary>
    public partial class DockSystemSetting : UserControl, IDockWindowContentSetting
    {
        /// <summary>A program-wide option: its key in the options table, its name and its value as text.</summary>
        public class SystemParameter
        {
            public string Key { get; set; }
            public string Name { get; set; }
            public string Value { get; set; }
        }

        private readonly MainWindow _mainWindow;
        private readonly UstawieniaDockWindow _mainContent;

        /// <summary>
        /// Only these four keys are read and written. Values are kept as text; "True/False" in a
        /// name is a hint and nothing is validated.
        /// </summary>
        public List<SystemParameter> Parameters { get; } = new List<SystemParameter>
        {
            new SystemParameter { Key = "HistorySave", Name = "Zapisuj historię zmian (True/False)" },
            new SystemParameter { Key = "SystemOnlySecureHttpConnect", Name = "Tylko bezpieczne połączenia z serwisami (True/False)" },
            new SystemParameter { Key = "StudySearchLimit", Name = "Liczba badań wczytywanych na liście" },
            new SystemParameter { Key = "TherapyProgramFilterLimit", Name = "Liczba form ćwiczeń wyszukiwanych w programie terapii" },
        };

        public bool CanChange => true;
        public string Title => "Parametry systemu";
        public string ShortTitle => "Parametry";
        IDockWindowContentSetting IDockWindowContentSetting.Parent => _mainContent;
        public MenuBarModelView TopMenuBar => null;
        public MenuBarModelView BottomMenuBar { get; } = new MenuBarModelView(Dock.Bottom);
        public IDockWindowContent OwnerDockWindow => _mainContent;
        public DockWindow DockWindow { get; private set; }

        public DockSystemSetting(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            _mainWindow = mainWindow;
            _mainContent = mainContent;
            InitializeComponent();
            // All reads share one database use. Each command takes its transaction, since
            // SqlClient refuses a command that lacks the connection's pending transaction.
            using (IDatabaseUse use = _mainWindow.DatabaseFacade.DatabaseUseFactory.Use())
            {
                foreach (SystemParameter p in Parameters)
                {
                    var cmd = new SqlCommand("SELECT value FROM options WHERE id = @key", use.Connection, use.Transaction);
                    cmd.Parameters.AddWithValue("@key", p.Key);
                    // A missing row (null) and a NULL value (DBNull) both give null through "as
                    // string"; Trim drops padding.
                    p.Value = (cmd.ExecuteScalar() as string)?.Trim();
                }
            }
            // SystemParameter raises no change notifications, so values are filled before the grid
            // is bound.
            dgParameters.ItemsSource = Parameters;
            // The cast throws when the thread's principal is not a KomPrincipal.
            bool canEdit = ((KomPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.SystemSettingEdit);
            dgParameters.IsReadOnly = !canEdit;
            // Without the permission the grid is read-only and there is no save button; the back
            // button is always added.
            if (canEdit)
                BottomMenuBar.AddItem(new ButtonItem { Command = new DelegateCommand(Save), Text = "ZAPISZ" }, MenuPositionEnum.Right);
            BottomMenuBar.AddItem(new ButtonItem { Command = mainContent.BtBackMenu, Text = "WRÓĆ" }, MenuPositionEnum.Left);
        }

        /// <summary>Each option is updated, or inserted when the options table has no row of it yet.</summary>
        private void Save()
        {
            using (IDatabaseUse use = _mainWindow.DatabaseFacade.DatabaseUseFactory.Use())
            {
                foreach (SystemParameter p in Parameters)
                {
                    // Upsert: when the update touches no row, the option is inserted. A null value
                    // is stored as NULL and reads back as null.
                    var cmd = new SqlCommand("UPDATE options SET value = @value WHERE id = @key; "
                        + "IF @@ROWCOUNT = 0 INSERT INTO options(id, value) VALUES(@key, @value)", use.Connection, use.Transaction);
                    cmd.Parameters.AddWithValue("@key", p.Key);
                    cmd.Parameters.AddWithValue("@value", (object)p.Value ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
            }
            // This message is shown only after every option is written; an exception from any
            // command skips it.
            MessageBox.Show("Zapisano parametry systemu.", Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
            return this;
        }

        public void BeforeChangeContent() { }
        public void CloseContent() { }
    }
}
