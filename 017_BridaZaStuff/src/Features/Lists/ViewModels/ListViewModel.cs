/*
 * Abstract base for sortable, paged list view-models that load their rows from SQL. A subclass's
 * PrepareSqlCommand fills SqlCommand and SqlParameter. The base then derives a COUNT query from
 * the text after " FROM " and rebuilds the data query with an optional ORDER BY and a TOP limit.
 * It loads the result into a DataTable and hands it to FillListFromDataTable. Refreshes come from
 * a new Filter, filter property changes, the sort command and the show-more command. Each refresh
 * runs later on the dispatcher, and IsRefreshing blocks overlapping runs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Controls.Primitive;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang;
using TextDict = DalbeBex.Resources.Lang.TextDict;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Users;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Stuff.Features.Lists.ViewModels
{
    /// <summary>
    /// Klasa bazowa listy.
    /// </summary>
    /// <remarks>Wymagane wykonanie PrepareSqlCommand,FillListFromDataTable</remarks>
    public abstract class ListViewModel : BindableBase, IControlContent
    {
        private MenuBarModelView bottomBar;
        private MenuBarModelView topBar;
        private string title;
        private IListFilter filter;
        private IDockWindowController controller;

        private DelegateCommand showNextResultCommand;
        private string nextShowResultInfo = "";
        /// <summary>
        /// Maps sort headers to SQL columns. HeaderText is matched against SortColumnHeader, and
        /// Header's text is used as the ORDER BY column.
        /// </summary>
        protected readonly ObservableCollection<GridViewColumnData> columnNames = new ObservableCollection<GridViewColumnData>();

        private bool isRefreshing;

        /// <summary>
        /// Number of extra rows the next "show more" would add, at most one LimitSearch page.
        /// </summary>
        private int showNextResult = 0;
        /// <summary>
        /// Count of extra pages requested. The query fetches LimitSearch * (nextShowResult + 1)
        /// rows, so LimitSearch 50 and two extra pages give TOP(150).
        /// </summary>
        private int nextShowResult = 0;

        #region Properties

        public MenuBarModelView BottomMenuBar
        {
            get { return bottomBar; }
            protected set { SetProperty(ref bottomBar, value); }
        }

        public MenuBarModelView TopMenuBar
        {
            get { return topBar; }
            protected set { SetProperty(ref topBar, value); }
        }

        public IDockWindowController Controller
        {
            get { return controller; }
            protected set { SetProperty(ref controller, value); }
        }

        public string Title
        {
            get { return title; }
            protected set { SetProperty(ref title, value); }
        }

        public IListFilter Filter
        {
            get { return filter; }
            set
            {
                // Detaches from the old filter first so its changes no longer trigger refreshes of
                // this list.
                if (filter != null)
                    filter.PropertyChanged -= Filter_PropertyChanged;

                SetProperty(ref filter, value);

                if (filter != null)
                    filter.PropertyChanged += Filter_PropertyChanged;
                // A new filter always restarts from the first page and requeries, even when the
                // same filter object is set again.
                nextShowResult = 0;
                RefreshQuerySql();
            }
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            private set { SetProperty(ref isRefreshing, value); }
        }

        public string ShowNextResultText
        {
            get { return nextShowResultInfo; }
            private set { SetProperty(ref nextShowResultInfo, value); }
        }

        public DelegateCommand ShowNextResultCommand
        {
            get { return showNextResultCommand; }
            private set { SetProperty(ref showNextResultCommand, value); }
        }

        #endregion

        #region Sort Rows

        public DelegateCommand ChangeSortCommand { get; protected set; }

        public ReadOnlyObservableCollection<GridViewColumnData> ColumnsCollection { get; set; }
        public object SortColumnHeader { get; set; }
        public ListSortDirection SortColumnDirection { get; set; }

        public string ColumnString
        {
            // The setting key comes from settingsColumnConfiguration, which this class never
            // assigns.
            get { return identity.Settings.GetValueWithOut<string>(settingsColumnConfiguration); }
            set
            {
                identity.Settings.SetValueWithOutProperties(settingsColumnConfiguration, value, false);
                RaisePropertyChanged("ColumnString");
            }
        }

        protected string settingsColumnConfiguration;

        #endregion

        #region SQL Command

        protected abstract void PrepareSqlCommand();
        protected abstract void FillListFromDataTable(DataTable dt);

        /// <summary>
        /// Each entry is copied into fresh SqlParameter objects for both the count query and the
        /// data query. A SqlParameter cannot belong to two commands' parameter collections.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, object> SqlParameter = null;
        /// <summary>
        /// Only the CommandText and Connection of this command are used. Its text must contain
        /// "SELECT " and " FROM " for any rows to load.
        /// </summary>
        protected SqlCommand SqlCommand = null;

        protected IUserIdentity identity;

        #endregion

        #region Construct!

        public ListViewModel(IUserIdentity identity)
        {
            showNextResultCommand = new DelegateCommand(ShowNextResultExecute);

            ChangeSortCommand = new DelegateCommand(ChangeSortExecute);
            // Kept for reading and writing the column configuration in the user's settings.
            this.identity = identity;
        }

        #endregion

        #region Methods

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Aktualizuje zawartość listy.
        /// </summary>
        public virtual void RefreshContent()
        {
            RefreshQuerySql();
        }

        /// <summary>
        /// Odświeżenie danych. Wymagane jeżeli dane zostały zmienione. Z uwagi na stronnicowanie nie jest pewne które dane zostaną pobrane. Zmiana filtru automatycznie odświeża dane.
        /// </summary>
        public virtual void RefreshData()
        {
            RefreshQuerySql();
        }

        protected void RefreshQuerySql()
        {
            // A request made while a refresh is pending or running is dropped, not queued.
            if (IsRefreshing)
                return;

            IsRefreshing = true;

            // Runs on the calling thread's dispatcher at Background priority, so the query runs
            // after the current handler returns.
            Dispatcher.CurrentDispatcher.InvokeAsync(() => RefreshQuerySqlExecute(), DispatcherPriority.Background);
        }

        private void RefreshQuerySqlExecute()
        {
            PrepareSqlCommand();

            DataTable dt = null;
            try
            {
                // Without a command, a connection or text, dt stays null and FillListFromDataTable
                // receives null.
                if (SqlCommand != null && SqlCommand.Connection != null && !string.IsNullOrWhiteSpace(SqlCommand.CommandText))
                {
                    var selectIndex = SqlCommand.CommandText.ToUpper().IndexOf("SELECT ");
                    var fromIndex = SqlCommand.CommandText.ToUpper().IndexOf(" FROM ");

                    // fromIndex must be above 0 because " FROM " cannot open a valid query.
                    if (selectIndex >= 0 && fromIndex > 0)
                    {
                        // Skips the seven characters of "SELECT ". For "SELECT a, b FROM T WHERE
                        // x=@p", the count query becomes "SELECT COUNT(*)  FROM T WHERE x=@p" and
                        // the body becomes "a, b FROM T WHERE x=@p".
                        selectIndex = selectIndex + 7;

                        var tempSqlCountBody = SqlCommand.CommandText.Substring(fromIndex);
                        var sqlCommandCount = new SqlCommand { CommandText = "SELECT COUNT(*) " + tempSqlCountBody, Connection = SqlCommand.Connection };
                        var sqlCommand = new SqlCommand { Connection = SqlCommand.Connection };

                        if (SqlParameter != null)
                            foreach (var param in SqlParameter)
                            {
                                sqlCommandCount.Parameters.Add(new SqlParameter(param.Key, param.Value));
                                sqlCommand.Parameters.Add(new SqlParameter(param.Key, param.Value));
                            }

                        // The total is counted before the data query, without ORDER BY or TOP, so
                        // it reflects every matching row.
                        var rowCount = Convert.ToInt32(sqlCommandCount.ExecuteScalar());

                        var bodySql = SqlCommand.CommandText.Substring(selectIndex);

                        if (SortColumnHeader != null)
                        {
                            var sortColumn = columnNames.FirstOrDefault(x => Equals(x.HeaderText, SortColumnHeader))?.Header.ToString();
                            // When no column matches the header, an error is logged and the query
                            // runs unsorted.
                            if (sortColumn != null)
                            {
                                var sortDirection = SortColumnDirection == ListSortDirection.Ascending ? "ASC" : "DESC";
                                bodySql += $" ORDER BY {sortColumn} {sortDirection}";
                            }
                            else
                            {

                                LogFile.Report(TraceEventType.Error, new Exception("Brak zdefiniowanej kolumny: " + sortColumn));
                            }
                        }

                        // Each "show more" reloads from the first row with a larger TOP rather
                        // than fetching only the new rows. A null filter or a LimitSearch of zero
                        // or less loads every row.
                        if (Filter != null && Filter.LimitSearch > 0)
                            sqlCommand.CommandText = $"SELECT TOP({Filter.LimitSearch * (nextShowResult + 1)}) " + bodySql;
                        else
                            sqlCommand.CommandText = "SELECT " + bodySql;

                        using (var reader = sqlCommand.ExecuteReader())
                        {
                            dt = new DataTable();
                            dt.Load(reader);
                        }

                        // Worked example: 120 rows, limit 50, 50 loaded gives 50 more offered.
                        // With 100 loaded, it gives min(50, 20) = 20. The text shows the loaded
                        // count, the total and the next amount.
                        if (rowCount > dt.Rows.Count && Filter != null && Filter.LimitSearch > 0)
                        {
                            showNextResult = Math.Min(Filter.LimitSearch, rowCount - dt.Rows.Count);
                            ShowNextResultText = TextDict.LanguageDict.GetText("txt.DalbeBex.Control.DataGrid.ShowMoreInfo", dt.Rows.Count.ToString(), rowCount.ToString(), showNextResult.ToString());
                        }
                        else
                        {
                            showNextResult = 0;
                            ShowNextResultText = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. dt is still null if the failure came before
                // the DataTable was created.
                LogFile.Report(TraceEventType.Error, ex);
            }
            finally
            {
                // Called on every run, including failures, so overrides must accept a null table.
                // IsRefreshing is cleared only afterwards, so a refresh requested from inside
                // FillListFromDataTable is dropped.
                FillListFromDataTable(dt);

                IsRefreshing = false;
            }
        }

        #endregion

        #region Change Sort

        private void ChangeSortExecute()
        {
            //SortColumnHeader - jest ustalone
            RefreshData();
        }

        #endregion

        private void ShowNextResultExecute()
        {
            // The increment stays even if the refresh request is dropped because another run is in
            // progress.
            nextShowResult++;
            RefreshQuerySql();
        }

        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any filter property change restarts from the first page and requeries.
            nextShowResult = 0;
            RefreshQuerySql();
        }
    }
}
