/*
 * User control for a dock window that lists activity records joined with their users, loaded by
 * kDataGrid through a parameterized SQL query. The list is filtered either by free text matched
 * against name fields or, once UserRow is set, by that user's id. A DispatcherTimer debounces text
 * edits so the list reloads only after the configured pause, while Enter reloads at once. Filter
 * text, row limit, sort column and the like-or-exact choice live in UserSettingValues, and the
 * grid's Loaded event triggers the first load.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading;

using BridaZa.ElementySystemu;
using BridaZa.MainContentGov.Ustawienia.BarMenu;
using BridaZa.MainContentGov.Ustawienia.Settings;
using BridaZa.ElementySystemu.Authorization;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using BridaZa.MainContentGov.Informacje.DowodyWplat;

namespace BridaZa.MainContentGov.Ustawienia.Users
{
    public partial class UserActivity : UserControl, IDockWindowContentSetting, IDockWindowContent, INotifyPropertyChanged
    {
        private MainWindow _mainWindow;
        private UstawieniaDockWindow _mainContent;
        private DockWindow _parentDockWindow;

        DataRowView _userRow;
        /// <summary>
        /// Setting a row narrows the list to that user's activity, and setting null returns to text
        /// filtering; assigning an equal value is ignored and causes no requery.
        /// </summary>
        public DataRowView UserRow
        {
            get { return _userRow; }
            set
            {
                if (object.Equals(_userRow, value))
                    return;
                _userRow = value;
                OnUserRowChanged();
                OnPropertyChanged("UserRow");
            }
        }
        void OnUserRowChanged()
        {
            RefreshFilters();
        }

        BarMenu.BarMenu BotBarMenu;

        int _dispatcherTimerWaitingTime;
        System.Windows.Threading.DispatcherTimer _dispatcherTimer;
        bool _zablokujEventy = false;

        UserActivity _this;

        public UserActivity(MainWindow mainWindow, UstawieniaDockWindow mainContent)
        {
            InitializeComponent();

            _mainWindow = mainWindow;
            _mainContent = mainContent;

            BotBarMenu = new BarMenu.BarMenu();
            BotBarMenu.AddButton(BarMenuButton.Back, _mainContent.BtBackMenu, TextAlignment.Center);

            // One timer is reused for every keystroke; the text-changed handler restarts it.
            _dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            _dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);

            var principal = (Thread.CurrentPrincipal as KomPrincipal);
            if (principal != null)
            {
                // The wait is in milliseconds; it stays 0 when the setting does not parse or the
                // principal is not a KomPrincipal.
                int.TryParse(principal.Identity.Settings.GetValue("StudyListTimeWaitBeforeSearch").ToString(),
                    out _dispatcherTimerWaitingTime);

                // Without such a principal the grid gets no connection here.
                kDataGrid.SqlConnection = new SqlConnection(principal.UserSetting.GetValue("bridazaConnectionString").ToString());
            }

            // Restores the last saved filter text and row limit.
            userFiltrTextBox.Text = UserSettingValues.UserActivityFilterText;
            kDataGrid.SqlLimit = UserSettingValues.UserActivityLimit;

            // The two-way binding keeps the grid's sort column and the stored setting in step, so
            // a sort chosen in the grid is saved and later restored.
            var bind = DalbeBex.MVVM.KBinding.CreateBinding(typeof(UserSettingValues), "UserActivitySortColumn");
            bind.Mode = BindingMode.TwoWay;
            kDataGrid.SetBinding(DalbeBex.Controls.KDataGrid.SortColumnProperty, bind);
        }

#region IDockWindowContentSetting

        /// <summary>
        /// Reports that the content cannot be changed; of the other hooks, only the bottom menu and
        /// the content itself return something.
        /// </summary>
        bool IDockWindowContentSetting.CanChange { get { return false; } }
        IDockWindowContent IDockWindowContent.OwnerDockWindow { get { return null; } }
        void IDockWindowContentSetting.BeforeChangeContent()
        {
        }
        void IDockWindowContent.CloseContent()
        {
        }
        FrameworkElement IDockWindowContent.GetDockWindowBottomMenu()
        {
            return BotBarMenu;
        }
        FrameworkElement IDockWindowContent.GetDockWindowMenu()
        {
            return null;
        }
        UIElement IDockWindowContent.GetDockWindowContent(DockWindow parentOfContent)
        {
            // Stores the hosting dock window before handing back this control as the content.
            _parentDockWindow = parentOfContent;
            return this;
        }
#endregion

        void kDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        void RefreshList()
        {
            // Loading is skipped until the control is initialized, since handlers may run before
            // then.
            if (!IsInitialized)
                return;

            // Runs of two or more whitespace characters collapse to one space before saving, so "a
            // b" is stored as "a b", while a single tab stays as it is.
            UserSettingValues.UserActivityFilterText = Regex.Replace(userFiltrTextBox.Text, @"\s\s+", " ");

            // Only the show-deleted choice is spliced into the text. When @filtr2 is empty or -1
            // the text filter applies, and an empty @filtr matches all rows; otherwise only rows
            // whose id_user equals @filtr2 match. Newest records come first.
            string query = @"SELECT uz.hidden, akt.* FROM aktywnosc akt, uzytkownicy uz WHERE akt.id_user = uz.id AND (hidden = 0 OR hidden = " + (UserSettingValues.UserActivityShowDeleted ? "1" : "0") + ") AND ((@filtr2 = '' OR @filtr2 = '-1') AND      " +
                " (@filtr = '' OR       "
                + "akt.Nazwa LIKE @filtr OR      "
                + "akt.Imie LIKE @filtr OR      "
                + "akt.Nazwisko LIKE @filtr)     "
                + "OR (id_user = @filtr2))     "
                + "ORDER BY data DESC";
            
            var paramList = kDataGrid.SqlParameter;
            // The grid's parameter collection is reused across queries, so it is cleared to avoid
            // duplicate names.
            paramList.Clear();

            if (UserRow == null)
            {
                // With like matching the text is wrapped in %, so "ab" matches any name containing
                // ab; without it the text must equal the field.
                if (UserSettingValues.UserActivityUseLike)
                    paramList.Add(new SqlParameter("@filtr", "%" + UserSettingValues.UserActivityFilterText + "%"));
                else
                {
                    paramList.Add(new SqlParameter("@filtr", UserSettingValues.UserActivityFilterText));
                    // zamień LIKE na =
                    query = query.Replace("LIKE", "=");
                }
            }
            else
            {
                // With a user selected, the empty text filter matches everything and @filtr2
                // carries the user's id.
                paramList.Add(new SqlParameter("@filtr", ""));
            }

            if (UserRow != null)
                paramList.Add(new SqlParameter("@filtr2", UserRow["id"]));
            else
                paramList.Add(new SqlParameter("@filtr2", -1));

            kDataGrid.SqlQuery = query;
            kDataGrid.RefreshSqlList(-1);
        }

        void RefreshFilters()
        {
            if (!IsInitialized)
                return;

            // Saves the normalized text before reloading; RefreshList then repeats the same
            // normalization.
            UserSettingValues.UserActivityFilterText = Regex.Replace(userFiltrTextBox.Text, @"\s\s+", " ");

            RefreshList();
        }

        void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer makes it fire once per pause instead of repeating.
            _dispatcherTimer.Stop();
            RefreshFilters();
        }

        private void userFiltrTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_zablokujEventy)
                return;

            // Restarting on each change delays the reload until the wait passes with no further
            // typing; with 500 ms, three letters typed 200 ms apart cause one reload, 500 ms after
            // the last.
            if (_dispatcherTimer.IsEnabled)
                _dispatcherTimer.Stop();
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(_dispatcherTimerWaitingTime);
            _dispatcherTimer.Start();
        }

        private void userFiltrTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reloads immediately without waiting for the timer.
            if (e.Key == Key.Return)
                RefreshList();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized)
                return;

            // Only the row limit changes; the current query and parameters are reused.
            kDataGrid.SqlLimit = UserSettingValues.UserActivityLimit;
            kDataGrid.RefreshSqlList(-1);
        }

#region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot make the call fail.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
#endregion
    }
}
