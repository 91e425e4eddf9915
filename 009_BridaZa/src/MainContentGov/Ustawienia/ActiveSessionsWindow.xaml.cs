/*
 * Shows a live list of database sessions read from the sesja table. The list is loaded when the
 * window opens, again every three seconds by a timer, and again whenever F1 switches between a
 * per-user view and a detailed per-table view. Each Refresh builds a new DataTable with display
 * column names and publishes its sorted DefaultView through the SessionsTable dependency property
 * for binding. The window follows its owner: it closes when the owner closes, and on its own close
 * it detaches from the owner and stops the timer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Database;

namespace BridaZa.MainContentGov.Ustawienia
{
    /// <summary>
    /// Interaction logic for ActiveSessionsWindow.xaml
    /// </summary>
    public partial class ActiveSessionsWindow : Window
    {
        /// <summary>
        /// Bound view of the latest snapshot; each successful Refresh replaces it with a new view
        /// instead of editing rows in place.
        /// </summary>
        public DataView SessionsTable
        {
            get { return (DataView)GetValue(SessionsTableProperty); }
            set { SetValue(SessionsTableProperty, value); }
        }

        public static readonly DependencyProperty SessionsTableProperty =
            DependencyProperty.Register("SessionsTable", typeof(DataView), typeof(ActiveSessionsWindow),
                new PropertyMetadata(null));

        private Window _owner;
        private DispatcherTimer _refreshTimer;

        public ActiveSessionsWindow(Window owner)
        {
            InitializeComponent();

            _owner = owner;
            _owner.Closed += Owner_Closed;

            // Queued instead of called directly, so the first load runs on the window's dispatcher
            // after construction has finished.
            Dispatcher.BeginInvoke(new Action(() => { Refresh(); }));

            // Background priority lets the three-second ticks yield to input and rendering.
            _refreshTimer = new DispatcherTimer(DispatcherPriority.Background);
            _refreshTimer.Interval = TimeSpan.FromSeconds(3);
            _refreshTimer.Tick += _refreshTimer_Tick;
            _refreshTimer.Start();
        }

        private void Owner_Closed(object sender, EventArgs e)
        {
            Close();
        }

        private void _refreshTimer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Detaching stops the owner's Closed event from reaching this window after it has
            // closed, and stopping the timer ends the periodic queries.
            _owner.Closed -= Owner_Closed;
            _refreshTimer.Stop();
            _refreshTimer = null;
        }

        public void Refresh()
        {
            // Any exception, such as a failed connection, is caught and ignored, so the last
            // successful snapshot stays on screen until a later tick succeeds.
            try
            {
                using (IDatabaseUse dbUse = GlobalConfig.Current.DatabaseFacade.DatabaseUseFactory.Use())
                {
                    string tableSql;
                    // The plain query uses DISTINCT, so a user with several sesja rows appears
                    // once per uid and user_name pair; the detailed query keeps every row with its
                    // tabela.
                    if (_detailed)
                    {
                        tableSql = "SELECT uid, user_name, tabela FROM sesja";
                    } else
                    {
                        tableSql = "SELECT distinct uid, user_name FROM sesja";
                    }
                    SqlCommand tableQuery = new SqlCommand(tableSql, dbUse.Connection);
                    DataTable dt = new DataTable();
                    dt.Load(tableQuery.ExecuteReader());

                    DataTable nowa;
                    if (_detailed)
                    {
                        nowa = new DataTable();
                        nowa.Columns.Add("UID", typeof(string));
                        nowa.Columns.Add("User", typeof(string));
                        nowa.Columns.Add("Tabela", typeof(string));
                        
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Field<string> yields null for a database NULL, so such a cell is
                            // left empty and nothing throws.
                            var uid = dr.Field<string>(dt.Columns["uid"]);
                            var user = dr.Field<string>(dt.Columns["user_name"]);
                            var table = dr.Field<string>(dt.Columns["tabela"]);
                            nowa.Rows.Add(uid, user, table);
                        }

                    }
                    else
                    {
                        nowa = new DataTable();
                        nowa.Columns.Add("UID", typeof(string));
                        nowa.Columns.Add("User", typeof(string));

                        foreach (DataRow dr in dt.Rows)
                        {
                            var uid = dr.Field<string>(dt.Columns["uid"]);
                            var user = dr.Field<string>(dt.Columns["user_name"]);
                            nowa.Rows.Add(uid, user);
                        }

                    }

                    // The sort names must match the column names added above, not the SQL column
                    // names: User first, then UID.
                    SessionsTable = nowa.DefaultView;
                    SessionsTable.Sort = "User ASC, UID ASC";
                }
            } catch
            {

            }
        }

        bool _detailed = false;
        private void _this_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 flips between the two query shapes, and the refresh is queued so the new
                // layout appears at once instead of at the next tick.
                _detailed = !_detailed;
                Dispatcher.BeginInvoke(new Action(() => { Refresh(); }));
            }
        }
    }
}
