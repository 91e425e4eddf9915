using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Windows.Threading;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Features.Lists.ViewModels;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Documents.Features.ListOfDocuments.ViewModels
{
    /// <summary>
    /// A list filled from one SQL query that the subclass builds from its filter (PrepareSqlCommand
    /// sets SqlCommand and SqlParameter). Its rows are sorted by the chosen column and cut to the
    /// filter's limit, one page more each time the next result is asked for.
    /// </summary>
    public abstract class ListViewModel<T> : BindableBase, IControlContent, IListViewModel where T : class, IListElement
    {
        private readonly IPrincipal principal;
        private IListFilter filter;
        private T currentSelectDocument;
        private string title;
        private bool isRefreshing;
        private string showNextResultText = string.Empty;
        private int nextShowResult;

        protected readonly ObservableCollection<T> documents = new ObservableCollection<T>();
        protected readonly ObservableCollection<GridViewColumnData> columnNames = new ObservableCollection<GridViewColumnData>();
        protected SqlCommand SqlCommand;
        protected Dictionary<string, object> SqlParameter;

        public IDockWindowController Controller { get; }
        /// <summary>
        /// The controller as a window with a database, for lists that read more than their query.
        /// </summary>
        protected BridaZa.Stuff.Database.IDatabaseForController CurrentController => Controller as BridaZa.Stuff.Database.IDatabaseForController;
        public IDatabaseProvider DatabaseProvider { get; }
        public IBridaZaPrincipal Principal => principal as IBridaZaPrincipal;
        public IUserIdentity Identity => principal?.Identity as IUserIdentity;

        public virtual string Title { get => title; protected set => SetProperty(ref title, value); }
        public MenuBarModelView BottomMenuBar => null;
        public MenuBarModelView TopMenuBar => null;

        public ReadOnlyObservableCollection<T> Documents { get; }
        public ReadOnlyObservableCollection<GridViewColumnData> ColumnsCollection { get; }
        public ObservableCollection<ButtonItem> ListButtonActions { get; } = new ObservableCollection<ButtonItem>();
        public ListPin ListPin { get; set; }

        public object SortColumnHeader { get; set; }
        public ListSortDirection SortColumnDirection { get; set; }
        public DelegateCommand ChangeSortCommand { get; }
        public DelegateCommand ShowNextResultCommand { get; }

        public IListFilter Filter
        {
            get => filter;
            set
            {
                if (filter != null)
                    filter.PropertyChanged -= Filter_PropertyChanged;
                SetProperty(ref filter, value);
                if (filter != null)
                    filter.PropertyChanged += Filter_PropertyChanged;
                nextShowResult = 0;
                RefreshData();
            }
        }

        public T CurrentSelectDocument
        {
            get => currentSelectDocument;
            set
            {
                if (SetProperty(ref currentSelectDocument, value))
                    OnCurrentSelectDocumentChanged();
            }
        }

        public bool IsRefreshing { get => isRefreshing; protected set => SetProperty(ref isRefreshing, value); }
        public string ShowNextResultText { get => showNextResultText; private set => SetProperty(ref showNextResultText, value); }

        protected virtual IEnumerable<Type> SupportTypeOfFinder => Enumerable.Empty<Type>();
        /// <summary>The pages shown after the first.</summary>
        protected int NextShowResult { get => nextShowResult; set => nextShowResult = value; }

        protected ListViewModel(IDockWindowController controller, IPrincipal principal, IDatabaseProvider databaseProvider)
        {
            Controller = controller;
            this.principal = principal;
            DatabaseProvider = databaseProvider;
            Documents = new ReadOnlyObservableCollection<T>(documents);
            ColumnsCollection = new ReadOnlyObservableCollection<GridViewColumnData>(columnNames);
            ChangeSortCommand = new DelegateCommand(RefreshData);
            ShowNextResultCommand = new DelegateCommand(() => { nextShowResult++; RefreshData(); });
        }

        protected abstract IEnumerable<GridViewColumnData> GetColumnsData();
        protected abstract string GetDefaultSortColumnName();
        /// <summary>
        /// Sets SqlCommand (its text) and SqlParameter; false when there is nothing to query.
        /// </summary>
        protected abstract bool PrepareSqlCommand();
        protected abstract T CreateRow(DataRow row);

        protected virtual void FillButtonActions() { }
        protected virtual void OnCurrentSelectDocumentChanged() { }
        public virtual void AddElementToList(IObjectFinderElement element) { }
        public virtual void OpenDocumentInEditMode() { }
        public virtual void OpenDocumentInPreviewMode() { }
        public virtual void DeleteDocument() { }
        public virtual void ShowDocumentActivity() { }
        public void SelectDocument(IListElement element) => CurrentSelectDocument = element as T;

        public virtual void Initialize()
        {
            columnNames.Clear();
            foreach (var column in GetColumnsData())
                columnNames.Add(column);
            FillButtonActions();
        }

        public virtual void RefreshContent() => RefreshData();

        /// <summary>
        /// Queued at background priority; a refresh asked for while one is waiting joins it.
        /// </summary>
        public virtual void RefreshData()
        {
            if (IsRefreshing)
                return;
            IsRefreshing = true;
            var dispatcher = Dispatcher.CurrentDispatcher;
            dispatcher.InvokeAsync(() => SameExecute(dispatcher), DispatcherPriority.Background);
        }

        /// <summary>
        /// Runs the list's query and fills the rows; a list whose rows need more than one query
        /// runs its own and hands the table to SortAndFillResult (it resets IsRefreshing itself).
        /// </summary>
        protected virtual void SameExecute(Dispatcher dispatcher) => RefreshQuerySqlExecute(dispatcher);

        /// <summary>
        /// Fills the rows from a table the list read itself: sorted by the chosen column (else the
        /// default one, when the table holds it) and cut to the filter's limit.
        /// </summary>
        protected void SortAndFillResult(Dispatcher dispatcher, DataTable table)
        {
            var sortColumn = columnNames.FirstOrDefault(x => SortColumnHeader != null && Equals(x.HeaderText, SortColumnHeader))?.Header?.ToString()
                ?? GetDefaultSortColumnName();
            var view = table.DefaultView;
            if (table.Columns.Contains(sortColumn))
                view.Sort = $"[{sortColumn}] " + (SortColumnDirection == ListSortDirection.Ascending ? "ASC" : "DESC");
            var sorted = view.ToTable();
            var limit = Filter != null && Filter.LimitSearch > 0 ? Filter.LimitSearch * (nextShowResult + 1) : int.MaxValue;
            ShowNextResultText = sorted.Rows.Count > limit
                ? LanguageDict.GetText("txt.DalbeBex.Control.DataGrid.ShowMoreInfo", limit.ToString(), sorted.Rows.Count.ToString(),
                    Math.Min(Filter.LimitSearch, sorted.Rows.Count - limit).ToString())
                : string.Empty;
            while (sorted.Rows.Count > limit)
                sorted.Rows.RemoveAt(sorted.Rows.Count - 1);
            dispatcher.Invoke(() => FillList(sorted));
        }

        /// <summary>
        /// Runs the prepared query as it stands and hands its rows to SortAndFillResult, which sorts
        /// and cuts them: a list's query may name a column twice (its id, type and status beside the
        /// columns shown) or lack the default sort column, which a query wrapped in another SELECT refuses.
        /// </summary>
        private void RefreshQuerySqlExecute(Dispatcher dispatcher)
        {
            DataTable dt = null;
            try
            {
                if (PrepareSqlCommand() && !string.IsNullOrWhiteSpace(SqlCommand?.CommandText))
                {
                    using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                    using (var reader = CreateCommand(SqlCommand.CommandText, use).ExecuteReader())
                    {
                        dt = new DataTable();
                        dt.Load(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                dt = null;
            }
            finally
            {
                if (dt == null)
                    FillList(null);
                else
                    SortAndFillResult(dispatcher, dt);
                IsRefreshing = false;
            }
        }

        private SqlCommand CreateCommand(string text, IConnectionParameters use)
        {
            var command = new SqlCommand(text, use.Connection, use.Transaction);
            if (SqlParameter != null)
                foreach (var param in SqlParameter)
                    command.Parameters.Add(new SqlParameter(param.Key.StartsWith("@") ? param.Key : "@" + param.Key, param.Value ?? DBNull.Value));
            return command;
        }

        /// <summary>
        /// The selected row is kept when it comes back from the query (matched by type and id).
        /// </summary>
        private void FillList(DataTable dt)
        {
            var selected = CurrentSelectDocument;
            documents.Clear();
            if (dt != null)
                foreach (DataRow row in dt.Rows)
                    documents.Add(CreateRow(row));
            CurrentSelectDocument = selected == null ? null : documents.FirstOrDefault(x => x.Id == selected.Id && x.Type == selected.Type);
        }

        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            nextShowResult = 0;
            RefreshData();
        }
    }
}
