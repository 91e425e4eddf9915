/*
 * Shows the rows of a SQL Server query in a WPF DataGrid and pages through them in chunks. Changes
 * to the query, its parameters, the chunk size, the sort column and the show-more command all call
 * RefreshSqlList. RefreshSqlList queues a single RefreshSqlListAction on the dispatcher. That
 * action rewrites the query text with TOP, an optional forced id filter and ORDER BY. It then
 * loads the result into a new DataTable, counts the full result to set QueryHasTooManyRecords and
 * TextInfoMore, and selects a row by its id column. Sorting by column header is sent back to the
 * server through SortColumn rather than kept only in the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DalbeBex.Diagnostic;
using DalbeBex.MVVM;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Klasa <see cref="DataGrid"/> wypełniana treścią na podstawie przesłanych danych sql.
    /// </summary>
    public class KDataGrid : DataGrid, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the last queued refresh, so that RefreshSqlList can skip queuing another while
        /// that one is still pending.
        /// </summary>
        private DispatcherOperation? refreshQueryDispatcher = null;

        /// <summary>
        /// Komenda wczytująca kolejną porcję rekordów (ShowMore).
        /// </summary>
        public static readonly DependencyProperty ShowMoreCommandProperty = DependencyProperty.Register(
            nameof(ShowMoreCommand), typeof(ICommand), typeof(KDataGrid), new PropertyMetadata(null, ShowMorePropertyAction));

        public ICommand? ShowMoreCommand
        {
            get => (ICommand?)GetValue(ShowMoreCommandProperty);
            internal set
            {
                if (Equals(ShowMoreCommand, value)) return;
                SetValue(ShowMoreCommandProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Resets iterCount to 0 whenever the command instance changes. With iterCount 0 the limit
        /// Math.Min(SqlLimit * 0, MaxRows) is 0, so if this refresh runs on its own it adds no TOP
        /// clause.
        /// </summary>
        private static void ShowMorePropertyAction(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            if (depObj is KDataGrid owner)
            {
                owner.iterCount = 0;
                owner.RefreshSqlList();
            }
        }

        /// <summary>
        /// Each call widens the next query by one chunk. All rows are read again from the start
        /// rather than only the new chunk: with SqlLimit 100, the third call gives TOP(300).
        /// </summary>
        private void ShowMoreCommandAction()
        {
            iterCount++;
            RefreshSqlList();
        }

        private DataTable? dataTable;
        /// <summary>
        /// Wyświetlana tablica danych sql.
        /// </summary>
        public DataTable? DataTable
        {
            get => dataTable;
            private set
            {
                if (Equals(dataTable, value)) return;
                dataTable = value;
                OnDataTableChanged();
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Each new table replaces the ItemsSource with its default view, so the grid rebinds to
        /// the freshly loaded rows.
        /// </summary>
        private void OnDataTableChanged() =>
            base.ItemsSource = DataTable?.DefaultView;

        /// <summary>
        /// Określa, czy po kolumnie <see cref="SortColumn"/> dołączyć pozostałe kolumny sortowania z zapytania.
        /// </summary>
        public bool SortColumnOrder
        {
            get => (bool)GetValue(SortColumnOrderProperty);
            set
            {
                if (SortColumnOrder == value) return;
                SetValue(SortColumnOrderProperty, value);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Its change callback rebuilds the view's sort description and the header arrow, and then
        /// queries again so that the server does the ordering.
        /// </summary>
        public static DependencyProperty SortColumnProperty = DependencyProperty.Register(nameof(SortColumn), typeof(string), typeof(KDataGrid),
            new FrameworkPropertyMetadata(defaultValue: null, propertyChangedCallback: (sender, e) => OnSortColumnChanged(sender, e)));
        /// <summary>
        /// Opcjonalna kolumna sortowania wraz z kierunkiem (np. "nazwa DESC"), dodawana do ORDER BY zapytania.
        /// </summary>
        public string SortColumn
        {
            get { return (string)GetValue(SortColumnProperty); }
            set { SetValue(SortColumnProperty, value); }
        }
        /// <summary>
        /// When this flag changes, only a new query runs, because the flag matters only in how the
        /// ORDER BY clause is rebuilt.
        /// </summary>
        public static DependencyProperty SortColumnOrderProperty = DependencyProperty.Register(nameof(SortColumnOrder), typeof(bool), typeof(KDataGrid),
            new FrameworkPropertyMetadata(defaultValue: true, propertyChangedCallback: (sender, e) => (sender as KDataGrid)?.RefreshSqlList()));

        /// <summary>
        /// Upper bound on both the TOP value and the reported record count. It has no change
        /// callback, so changing it takes effect only at the next refresh.
        /// </summary>
        public static DependencyProperty MaxRowsProperty = DependencyProperty.Register(nameof(MaxRows), typeof(int), typeof(KDataGrid),
            new FrameworkPropertyMetadata(defaultValue: int.MaxValue));
        /// <summary>
        /// Maksymalna ilość rekordów do wyświetlenie. Podczas zastosowania opcji ShowMore nie zostanie przekroczony limit ilości.
        /// </summary>
        public int MaxRows
        {
            get { return (int)GetValue(MaxRowsProperty); }
            set { SetValue(MaxRowsProperty, value); }
        }

        /// <summary>
        /// Number of SqlLimit-sized chunks to request. A change of query, parameters or SqlLimit
        /// resets it to 1, and ShowMoreCommandAction increments it.
        /// </summary>
        private int iterCount = 1;

        /// <summary>
        /// Dodatkowe tło zaznaczonego wiersza, oznaczżjące wiersze jako usunięte.
        /// </summary>
        public static readonly DependencyProperty BackgroundDeletedProperty =
            DependencyProperty.Register(nameof(BackgroundDeleted), typeof(Brush), typeof(KDataGrid),
                new PropertyMetadata(Brushes.LightCoral));

        public Brush BackgroundDeleted
        {
            get { return (Brush)GetValue(BackgroundDeletedProperty); }
            set
            {
                if (Equals(BackgroundDeleted, value)) return;
                SetValue(BackgroundDeletedProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Zwraca i ustalą Id zaznaczonego wiersza w datagridzie.
        /// </summary>
        public static readonly DependencyProperty CurrentRowIdProperty = DependencyProperty.Register(
            nameof(CurrentRowId), typeof(int?), typeof(KDataGrid), new PropertyMetadata(defaultValue: null));

        /// <summary>
        /// When set to 0 or more, the next refresh forces the row with this id into the result and
        /// selects it. It has no change callback, so setting it does not by itself start a query.
        /// </summary>
        public int? CurrentRowId
        {
            get => (int?)GetValue(CurrentRowIdProperty);
            set
            {
                if (Equals(CurrentRowId, value)) return;
                SetValue(CurrentRowIdProperty, value);
                OnPropertyChanged();
            }
        }

        #region ConnectionString

        private string? connectionString;
        /// <summary>
        /// Ciąg połączenia z bazą danych
        /// </summary>
        public string? ConnectionString
        {
            // A plain CLR property with no callback, so assigning it does not start a refresh. A
            // refresh with a null value returns without querying.
            get => connectionString;
            set
            {
                if (string.Equals(connectionString, value, StringComparison.Ordinal)) return;
                connectionString = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Opcjonalne parametry dla zapytania SQL, parametry w SQL zapytaniu musza być zapisane identycznie co w kluczach poniższego Dictionary.
        /// </summary>
        public static readonly DependencyProperty SqlParameterProperty = DependencyProperty.Register(
            nameof(SqlParameter), typeof(Dictionary<string, object>), typeof(KDataGrid),
            new PropertyMetadata(null, SqlPropertyChanged));

        public Dictionary<string, object>? SqlParameter
        {
            get => (Dictionary<string, object>?)GetValue(SqlParameterProperty);
            set
            {
                if (Equals(SqlParameter, value)) return;
                SetValue(SqlParameterProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly DependencyProperty SqlQueryProperty = DependencyProperty.Register(
            nameof(SqlQuery), typeof(string), typeof(KDataGrid), new FrameworkPropertyMetadata(null, SqlPropertyChanged));
        /// <summary>
        /// Zapytanie sql, parametry są poprzedzone przez "@". Na przykład: "SELECT * FROM test WHERE id=@id;"
        /// </summary>
        public string SqlQuery
        {
            get => (string)GetValue(SqlQueryProperty);
            set
            {
                if (string.Equals(SqlQuery, value, StringComparison.Ordinal)) return;
                SetValue(SqlQueryProperty, value);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Shared by SqlQuery and SqlParameter. Any new query text or new parameter dictionary
        /// starts again from the first chunk.
        /// </summary>
        private static void SqlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not KDataGrid owner) return;
            owner.iterCount = 1;
            owner.RefreshSqlList();
        }

        public static readonly DependencyProperty SqlLimitProperty = DependencyProperty.Register(
            nameof(SqlLimit), typeof(int), typeof(KDataGrid), new FrameworkPropertyMetadata(100, SqlLimitPropertyChanged));

        /// <summary>
        /// Ograniczenie ilości rekordów ładowanych na raz.
        /// </summary>
        public int SqlLimit
        {
            get => (int)GetValue(SqlLimitProperty);
            set
            {
                if (SqlLimit == value) return;
                SetValue(SqlLimitProperty, value);
                OnPropertyChanged();
            }
        }

        private static void SqlLimitPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not KDataGrid owner) return;
            owner.iterCount = 1;
            owner.RefreshSqlList();
        }

        #endregion ConnectionString

        /// <summary>
        /// Matches RefreshSqlListAction, so Dispatcher.BeginInvoke can pass selectId as its single
        /// argument.
        /// </summary>
        private delegate void refreshDelegate(int id);

        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion INotifyPropertyChanged Member

        #region Constructor

        /// <summary>
        /// The order of these steps matters. Setting ShowMoreCommand triggers its callback, which
        /// sets iterCount to 0 and queues a refresh. Setting SqlParameter afterwards restores
        /// iterCount to 1 before that queued refresh runs, and its own refresh request is skipped
        /// while the first one is still pending.
        /// </summary>
        public KDataGrid()
        {
            DataTable = new DataTable();

            this.Loaded += new RoutedEventHandler(KDataGrid_Loaded);

            ShowMoreCommand = new RelayCommand(ShowMoreCommandAction);
            SqlParameter = new Dictionary<string, object>();
        }

        /// <summary>
        /// Loaded gives a refresh after the control is initialised. RefreshSqlListAction does
        /// nothing while IsInitialized is false.
        /// </summary>
        private void KDataGrid_Loaded(object sender, RoutedEventArgs e) {
            RefreshSqlList();
        }

        #endregion Constructor

        #region Sorting Handling

        /// <summary>
        /// The base call sorts the local view first. Only the first sort description is turned into
        /// a "Column ASC" or "Column DESC" string, so a multi-column sort made with Shift-click
        /// reaches the server as one column only.
        /// </summary>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            base.OnSorting(eventArgs);

            if (Items == null || Items.SortDescriptions == null || Items.SortDescriptions.Count < 1) {
                SortColumn = null;
                return;
            }
            SortColumn = Items.SortDescriptions[0].PropertyName + " " + (Items.SortDescriptions[0].Direction == ListSortDirection.Ascending ? "ASC" : "DESC");
        }

        /// <summary>
        /// Uruchomiona, kiedy zmienił się wybór sortowania po kolumnie
        /// </summary>
        private static void OnSortColumnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing and re-adding keeps the view to a single sort description that matches
            // SortColumn, and the matching column's header shows the direction.
            if (sender is not KDataGrid owner) return;
            owner.Items.SortDescriptions.Clear();
            if (e.NewValue != null) {
                var tupleSort = owner.GetListSortDirection(e.NewValue.ToString());
                if (!string.IsNullOrWhiteSpace(tupleSort.Key)) {
                    owner.Items.SortDescriptions.Add(new SortDescription(tupleSort.Key, tupleSort.Value));

                    var colTarget = owner.Columns.FirstOrDefault(d => d.SortMemberPath == tupleSort.Key);
                    if (colTarget != null)
                        colTarget.SortDirection = tupleSort.Value;
                }
            }
            owner.RefreshSqlList();
            owner.InvalidateVisual();
        }

        /// <summary>
        /// Splits on spaces, takes the first token as the column name and treats the second as the
        /// direction. Only "desc" in any case gives Descending, and a missing or other word gives
        /// Ascending. An empty or all-space string returns the default pair, whose key is null.
        /// </summary>
        private KeyValuePair<string, ListSortDirection> GetListSortDirection(string value)
        {
            var splitted = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (splitted.Length == 0) return default;
            string columnName = splitted[0].Replace(' ', '\0');

            ListSortDirection direction;
            if (splitted.Length > 1 && string.Equals(splitted[1], "desc", StringComparison.OrdinalIgnoreCase))
            {
                direction = ListSortDirection.Descending;
            }
            else
            {
                direction = ListSortDirection.Ascending;
            }

            return new KeyValuePair<string, ListSortDirection>(columnName, direction);
        }

        private string? GetSortClause(string value)
        {
            var sort = GetListSortDirection(value);
            if (string.IsNullOrWhiteSpace(sort.Key)) return null;
            // Brackets each dot-separated part and doubles any ']' inside it. For example,
            // "dbo.na]me desc" becomes "[dbo].[na]]me] DESC".
            string column = string.Join(".", sort.Key.Split('.').Select(p => "[" + p.Replace("]", "]]") + "]"));
            return column + (sort.Value == ListSortDirection.Ascending ? " ASC" : " DESC");
        }

        #endregion Sorting Handling

        #region SqlList

        /// <summary>
        /// Shrinking every column to width 0, forcing a layout pass and then restoring the saved
        /// widths makes the grid measure auto-sized columns again against the new rows.
        /// </summary>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (Columns.Count > 0) {
                var cols = new DataGridLength[Columns.Count];
                for (int i = 0; i < Columns.Count; i++) {
                    cols[i] = Columns[i].Width;
                    Columns[i].Width = 0;
                }
                UpdateLayout();
                for (int i = Columns.Count - 1; i >= 0; i--) {
                    Columns[i].Width = cols[i];
                }
            }
        }

        /// <summary>
        /// Copies each dictionary entry into a SqlParameter of the same name. The keys must
        /// therefore match the "@" names written in the query text.
        /// </summary>
        private void SetSqlParameter(Dictionary<string, object> from, SqlParameterCollection to) {
            if (from == null || to == null || SqlParameter.Count == 0) return;

            foreach (var param in from) {
                to.Add(new SqlParameter(param.Key, param.Value));
            }
        }

        /// <summary>
        /// Odświeża tablicę sql zgodnie z ustawionym zapytaniem <see cref="SqlQuery"/> oraz <see cref="SortColumn"/> w SqlParameter.
        /// </summary>
        /// <param name="selectId">Zaznacza podany rekord po id.</param>
        public void RefreshSqlList(int selectId = -1)
        {
            // Coalesces requests. A call made while an earlier one is still waiting is dropped
            // together with its selectId. Loaded priority lets several property changes in one
            // pass end in a single query.
            if (refreshQueryDispatcher != null && refreshQueryDispatcher.Status == DispatcherOperationStatus.Pending) return;
            refreshQueryDispatcher = Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                new refreshDelegate(RefreshSqlListAction), selectId);
        }

        private void RefreshSqlListAction(int selectId)
        {
            // Returns without querying when the control is not initialised, when the query is
            // shorter than 8 characters or when there is no connection string. It also returns
            // when the query has an "@" after its first character but no parameters have been
            // supplied.
            if (!base.IsInitialized
                || SqlQuery == null || SqlQuery.Length < 8
                || ConnectionString == null
                || ((SqlParameter == null || SqlParameter.Count == 0) && SqlQuery?.IndexOf("@") > 0)) return;
            try
            {
                // Points just past "SELECT ". When "SELECT " is missing, IndexOf gives -1, so the
                // result is 6 and the check below throws.
                int selectIndex = SqlQuery.IndexOf("SELECT ", StringComparison.OrdinalIgnoreCase) + 7;
                // Matching FROM between whitespace avoids hits inside longer words. Its position
                // is used later to cut the COUNT query out of the original text.
                Match fromMatch = Regex.Match(SqlQuery, @"\sFROM\s", RegexOptions.IgnoreCase);
                int fromIndex = fromMatch.Success ? fromMatch.Index : -1;
                if (selectIndex < 7 || selectIndex < 0) throw new Exception("Zapytanie nie zawiera poprawnej składni.");

                // Example: SqlLimit 100, iterCount 3 and MaxRows 250 give TOP(250). A result below
                // 1 leaves the query without TOP.
                int limit = Math.Min(SqlLimit * iterCount, MaxRows);
                string qu;
                if (limit < 1)
                {
                    qu = SqlQuery;
                }
                else
                {
                    // TOP goes in right after the first SELECT (or SELECT DISTINCT): "SELECT * FROM t" becomes "SELECT
                    // TOP(100) * FROM t".
                    Match distinctMatch = Regex.Match(SqlQuery.Substring(selectIndex), @"^\s*DISTINCT\s", RegexOptions.IgnoreCase);
                    // Example: "SELECT DISTINCT a FROM t" becomes "SELECT DISTINCT TOP(100) a FROM
                    // t".
                    int topIndex = selectIndex + (distinctMatch.Success ? distinctMatch.Length : 0);
                    qu = SqlQuery.Substring(0, topIndex) + "TOP(" + limit + ") " + SqlQuery.Substring(topIndex);
                }

                // Forcing the id into the query keeps the current row in the loaded rows even when
                // it lies beyond the TOP limit. The row is then selected through selectId.
                if (CurrentRowId is int i && i >= 0)
                {
                    selectId = i;
                    // The +1 points at the W of WHERE, so a result of 0 means WHERE was not found
                    // and a value of 1 or more means it was.
                    int whereIndex = qu.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase) + 1;
                    if (whereIndex < 1)
                    {
                        Match tailMatch = Regex.Match(qu, @"\s(GROUP|ORDER)\s+BY\s", RegexOptions.IgnoreCase);
                        int tailIndex = tailMatch.Success ? tailMatch.Index : qu.Length;
                        // Without a WHERE, the filter goes before any GROUP BY or ORDER BY, or at
                        // the end. Example: "... FROM t ORDER BY a" becomes "... FROM t WHERE id =
                        // 5 ORDER BY a".
                        qu = $"{ qu.Substring(0, tailIndex) } WHERE id = {i}{ qu.Substring(tailIndex) }";
                    }
                    else
                    {
                        // whereIndex + 6 is just past "WHERE ". Example: "WHERE a=1" becomes
                        // "WHERE  id = 5 OR a=1".
                        qu = $"{ qu.Substring(0, whereIndex + 6) } id = {i} OR { qu.Substring(whereIndex + 6) }";
                    }
                }

                string? sortClause = string.IsNullOrEmpty(SortColumn) ? null : GetSortClause(SortColumn);
                if (sortClause != null)
                {
                    // The +1 gives 0 when " ORDER " is absent, and that case is handled by
                    // appending a new ORDER BY.
                    int orderIndex = qu.IndexOf(" ORDER ", StringComparison.OrdinalIgnoreCase) + 1;
                    if (orderIndex < 2)
                    {
                        qu += $" ORDER BY {sortClause}";
                    }
                    else
                    {
                        // The +9 skips "ORDER BY ", leaving the query's own sort list. The clicked
                        // column replaces that list and is placed first.
                        var orderString = qu.Substring(orderIndex + 9);
                        qu = $"{qu.Substring(0, orderIndex)} ORDER BY {sortClause}";
                        if (SortColumnOrder && orderString.Length > 0)
                        {
                            var currentColumn = GetListSortDirection(SortColumn);
                            // Each original sort column other than the clicked one is appended
                            // again. Each takes the clicked column's direction, not its own
                            // direction.
                            var comaSplit = orderString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var element in comaSplit)
                            {
                                var nextColumn = GetListSortDirection(element);
                                if (!string.Equals(currentColumn.Key, nextColumn.Key, StringComparison.OrdinalIgnoreCase)) {
                                    qu += $", {nextColumn.Key}" + (currentColumn.Value == ListSortDirection.Ascending ? " ASC" : " DESC");
                                }
                            }
                        }
                    }
                }

                // One connection serves both the data query and the count query, and it is closed
                // when the block ends.
                using (var SqlConn = new SqlConnection(ConnectionString))
                {
                    SqlConn.Open();
                    SqlCommand cmd = new SqlCommand(qu, SqlConn) { CommandType = CommandType.Text };
                    SetSqlParameter(SqlParameter, cmd.Parameters);
                    var SqlReader = cmd.ExecuteReader();

                    DataTable? dt = new DataTable();
                    dt.BeginLoadData();
                    dt.Load(SqlReader);
                    dt.EndLoadData();
                    // Assigning a new table through the property rebinds ItemsSource. Refreshing
                    // Items then applies the view's sort description to the new rows.
                    DataTable = dt;
                    Items.Refresh();

                    // The search starts at FROM, so an ORDER BY before it in the text is not taken
                    // as the tail of the query.
                    Match orderMatch = new Regex(@"\sORDER\s+BY\s", RegexOptions.IgnoreCase).Match(SqlQuery, Math.Max(fromIndex, 0));
                    int whereIndex = orderMatch.Success ? orderMatch.Index : -1;
                    string quCount;
                    if (whereIndex < 1) {
                        // Example: "SELECT a FROM t WHERE b=@b ORDER BY a" gives the count query
                        // "SELECT COUNT(*)  FROM t WHERE b=@b". The parameters are added to it
                        // again.
                        quCount = "SELECT COUNT(*) " + SqlQuery.Substring(fromIndex);
                    }
                    else {
                        quCount = "SELECT COUNT(*) " + SqlQuery.Substring(fromIndex, whereIndex - fromIndex);
                    }

                    SqlCommand excCmd = new SqlCommand(quCount, SqlConn);
                    if (SqlParameter != null) {
                        SetSqlParameter(SqlParameter, excCmd.Parameters);
                    }

                    // The count is capped at MaxRows, so the show-more state never offers more
                    // rows than MaxRows allows.
                    int records = Math.Min(Convert.ToInt32(excCmd.ExecuteScalar()), MaxRows);

                    // True only while the capped total is larger than the number of rows loaded.
                    QueryHasTooManyRecords = records > DataTable.Rows.Count;

                    if (QueryHasTooManyRecords)
                    {
                        string? format = null;
                        // A string resource with this key overrides the built-in text.
                        if (format == null && TryFindResource("KDataGrid_ShowMoreInfo") is string foundStyleFormat) format = foundStyleFormat;
                        if (format == null) format = "Można wyświetlić następne %1%, z %2% całości";
                        if (format != null)
                        {
                            // %1% is replaced by the loaded rows, %2% by the capped total and %3%
                            // by the next chunk. Example: 250 total and 100 loaded with SqlLimit
                            // 100 give a next chunk of Math.Min(150, 100) = 100.
                            int nextLimit = Math.Min(records - DataTable.Rows.Count, SqlLimit);
                            TextInfoMore = format.Replace("%1%", DataTable.Rows.Count.ToString()).Replace("%2%", records.ToString()).Replace("%3%", nextLimit.ToString());
                        }
                    }

                    if (selectId >= 0)
                    {
                        // Selection needs an integer column named "id" in the result. It picks the
                        // first matching row, scrolls to it and focuses the grid.
                        foreach (DataRowView item in this.Items)
                        {
                            if ((int)item["id"] == selectId)
                            {
                                SelectedItem = item;
                                ScrollIntoView(SelectedItem);
                                Focus();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure, whether a bad query, a failed connection or a failed cast, is
                // logged and signalled with a beep. The grid keeps showing its previous rows.
                LogFile.Report(TraceEventType.Error, err);
                SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Read-only dependency property, so bindings can read it but only this control can set it,
        /// from the refresh.
        /// </summary>
        private static readonly DependencyPropertyKey TextInfoMorePropertyKey
            = DependencyProperty.RegisterReadOnly(nameof(TextInfoMore), typeof(string), typeof(KDataGrid),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.None));
        /// <summary>
        /// Komunikat po przekroczeniu limitu.
        /// </summary>
        public static readonly DependencyProperty TextInfoMoreProperty
            = TextInfoMorePropertyKey.DependencyProperty;
        public string TextInfoMore
        {
            get => (string)GetValue(TextInfoMoreProperty);
            private set => SetValue(TextInfoMorePropertyKey, value);
        }

        /// <summary>
        /// Read-only dependency property that a view can bind to in order to show the show-more
        /// prompt. Only a refresh sets it.
        /// </summary>
        private static readonly DependencyPropertyKey QueryHasTooManyRecordsPropertyKey
            = DependencyProperty.RegisterReadOnly(nameof(QueryHasTooManyRecords), typeof(bool), typeof(KDataGrid),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));
        /// <summary>
        /// Zwraca prawdę, jeżeli zapytanie SQL przekroczyło limit rekordów w tablicy.
        /// </summary>
        public static readonly DependencyProperty QueryHasTooManyRecordsProperty
            = QueryHasTooManyRecordsPropertyKey.DependencyProperty;
        public bool QueryHasTooManyRecords
        {
            get => (bool)GetValue(QueryHasTooManyRecordsProperty);
            private set => SetValue(QueryHasTooManyRecordsPropertyKey, value);
        }

        #endregion SqlList
    }
}
