/*
 * Keeps the columns of a ListView's GridView fitted to the visible width, builds those columns
 * from ColumnsCollection, tracks the sort column, and stores column order, widths and sort as a
 * JSON string in ColumnConfiguration. Once the list is loaded, its size, viewport, view,
 * column-collection and per-column Width notifications feed ReCalculateColumnSize, which refits
 * through ResizeColumn and FitColumn and then queues one save on the dispatcher. An incoming
 * ColumnConfiguration value goes the other way: it is queued into LoadColumnConfiguration, which
 * moves and sizes the matching columns and restores the sort. The shared flag isResizingColumns
 * suppresses refits, saves and reloads while the behaviour is changing widths or order itself.
 */
using DalbeBex.Collections;
using DalbeBex.Common;
using DalbeBex.Controls.AttachedDependencyProperties;
using DalbeBex.Controls.Primitive.GridViews;
using DalbeBex.Controls.Primitives.GridViews;
using DalbeBex.Common.Xml;
using DalbeBex.Diagnostic;
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DalbeBex.Controls.Behaviors
{
    public class ListViewColumnArrangeBehaviour : Behavior<ListView>
    {
        /// <summary>
        /// Lower bound in pixels that FitColumn applies to narrow non-star columns and to scaled
        /// columns; it is also the room reserved for each remaining column when one is widened.
        /// Default 40.
        /// </summary>
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth",
            typeof(double), typeof(ListViewColumnArrangeBehaviour), new PropertyMetadata(40.0));

        /// <summary>
        /// JSON text of column names, widths and sort. It binds two-way by default, so the value
        /// SaveColumnConfiguration writes flows back to the binding source. Outside changes are
        /// picked up by UpdateConfiguration.
        /// </summary>
        public static readonly DependencyProperty ColumnConfigurationProperty = DependencyProperty.Register(
            "ColumnConfiguration", typeof(string), typeof(ListViewColumnArrangeBehaviour),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(UpdateConfiguration)));

        /// <summary>
        /// Executed with the behaviour itself as the parameter after a sort header click and after
        /// a stored configuration has been read.
        /// </summary>
        public static readonly DependencyProperty SortColumnCommandProperty = DependencyProperty.Register(
            "SortColumnCommand", typeof(ICommand), typeof(ListViewColumnArrangeBehaviour));

        /// <summary>
        /// Header object of the sorted column; UpdateSortView compares it with each column's Header
        /// by reference.
        /// </summary>
        public static readonly DependencyProperty SortColumnHeaderProperty = DependencyProperty.Register(
            "SortColumnHeader", typeof(object), typeof(ListViewColumnArrangeBehaviour),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(UpdateSortView)));

        /// <summary>
        /// Descending is also the direction ColumnHeaderClick gives a newly chosen sort column,
        /// because it reads this registered default.
        /// </summary>
        public static readonly DependencyProperty SortColumnDirectionProperty = DependencyProperty.Register(
            "SortColumnDirection", typeof(ListSortDirection), typeof(ListViewColumnArrangeBehaviour),
            new FrameworkPropertyMetadata(ListSortDirection.Descending,
            new PropertyChangedCallback(UpdateSortView)));

        /// <summary>
        /// Source list for RebuildColumns; assigning a new list rebuilds every grid column from it.
        /// </summary>
        public static readonly DependencyProperty ColumnsCollectionProperty = DependencyProperty.Register(
            "ColumnsCollection", typeof(IList<GridViewColumnData>), typeof(ListViewColumnArrangeBehaviour),
            new FrameworkPropertyMetadata(null, SynchronizeColumns));

        /// <summary>
        /// True while Columns_CollectionChanged is subscribed to the current GridView's Columns.
        /// RebuildColumns uses it to decide whether it must attach and detach Width listeners
        /// itself.
        /// </summary>
        bool isInitialized = false;

        /// <summary>
        /// Re-entrancy guard. While it is set, ResizeColumn, ReCalculateColumnSize,
        /// UpdateConfiguration and the Move branch return early, so widths and moves the behaviour
        /// applies itself do not trigger another fit, save or reload.
        /// </summary>
        private bool isResizingColumns = false;

        /// <summary>
        /// Last configuration string saved or accepted; it lets UpdateConfiguration ignore the echo
        /// of its own save.
        /// </summary>
        private string columnLastConfiguration = null;

        /// <summary>
        /// Queued resize; while it is still pending, DispatcherSizeChanged queues nothing more, so
        /// a burst of size events gives one fit.
        /// </summary>
        DispatcherOperation dispatcherResizeColumn;

        /// <summary>
        /// Queued save, coalesced the same way by ReCalculateColumnSize and ColumnHeaderClick.
        /// </summary>
        DispatcherOperation dispatcherOperationSave;

        /// <summary>
        /// Kept so that RemoveAllHandler can pass the same delegate instance to RemoveHandler that
        /// was given to AddHandler.
        /// </summary>
        private RoutedEventHandler columnHeaderRoutedEventHandler;

        private MouseButtonEventHandler rowRoutedEventHandler;

        public double MinWidth
        {
            get { return (double)GetValue(MinWidthProperty); }
            set { SetValue(MinWidthProperty, value); }
        }

        public string ColumnConfiguration
        {
            get { return (string)GetValue(ColumnConfigurationProperty); }
            set { SetValue(ColumnConfigurationProperty, value); }
        }

        public ICommand SortColumnCommand
        {
            get { return (ICommand)GetValue(SortColumnCommandProperty); }
            set { SetValue(SortColumnCommandProperty, value); }
        }

        public Object SortColumnHeader
        {
            get { return GetValue(SortColumnHeaderProperty); }
            set { SetValue(SortColumnHeaderProperty, value); }
        }

        public ListSortDirection SortColumnDirection
        {
            get { return (ListSortDirection)GetValue(SortColumnDirectionProperty); }
            set { SetValue(SortColumnDirectionProperty, value); }
        }


        public IList<GridViewColumnData> ColumnsCollection
        {
            get { return (IList<GridViewColumnData>)GetValue(ColumnsCollectionProperty); }
            set { SetValue(ColumnsCollectionProperty, value); }
        }

        /// <summary>
        /// Only Loaded and Unloaded are hooked here; the rest of the wiring happens in
        /// AssociatedObject_Loaded, which searches the visual tree for the ScrollViewer. Unloaded
        /// removes that wiring, so each later load sets it up again.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += AssociatedObject_Loaded;

            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        private static void UpdateConfiguration(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // An equal string, such as the one SaveColumnConfiguration has just assigned, is
            // ignored. So is any value set while the behaviour is arranging columns.
            if (d is ListViewColumnArrangeBehaviour behaviour)
            {
                if (behaviour.isResizingColumns || object.Equals(behaviour.columnLastConfiguration, behaviour.ColumnConfiguration)) return;

                behaviour.columnLastConfiguration = behaviour.ColumnConfiguration;

                // The flag stays set until LoadColumnConfiguration clears it, so width changes
                // made before the queued load runs are not fitted or saved.
                behaviour.isResizingColumns = true;
                behaviour.Dispatcher.BeginInvoke(() => behaviour.LoadColumnConfiguration(), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }
        /// <summary>
        /// Shared by both sort properties and also called directly with empty arguments. Only
        /// header containers currently in the visual tree get updated.
        /// </summary>
        private static void UpdateSortView(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ListViewColumnArrangeBehaviour behaviour)
            {
                foreach (GridViewColumnHeader column in WPFCommonFunctions.FindVisualChildren<GridViewColumnHeader>(behaviour.AssociatedObject))
                {
                    // Header containers without a column are skipped.
                    if (column.Column != null)
                    {
                        if (behaviour.SortColumnHeader == column.Column?.Header)
                        {
                            GridViewColumnParameterAttached.SetSortDirection(column.Column, behaviour.SortColumnDirection);
                        }
                        else
                        {
                            GridViewColumnParameterAttached.SetSortDirection(column.Column, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that returns o itself if it is a ScrollViewer, otherwise
        /// the first one found below it, or null.
        /// </summary>
        public DependencyObject GetScrollViewer(DependencyObject o)
        {
            // Return the DependencyObject if it is a ScrollViewer
            if (o is System.Windows.Controls.ScrollViewer)
            { return o; }

            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(o, i);

                var result = GetScrollViewer(child);
                if (result != null)
                    return result;
            }
            return null;
        }
        private void SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DispatcherSizeChanged();
        }
        /// <summary>
        /// Resizes are queued at Render priority rather than run inside the size event, and only
        /// for a GridView view.
        /// </summary>
        private void DispatcherSizeChanged()
        {
            if (dispatcherResizeColumn != null && dispatcherResizeColumn.Status == DispatcherOperationStatus.Pending)
            {
                return;
            }

            if (AssociatedObject.View is GridView)
            {
                dispatcherResizeColumn = AssociatedObject.Dispatcher.BeginInvoke(() => ResizeColumn(), System.Windows.Threading.DispatcherPriority.Render);
            }
        }
        /// <summary>
        /// Reached when the View property changes, on Loaded, and when the viewport width changes.
        /// </summary>
        private void ViewChanged(object sender, EventArgs e)
        {
            // Detaching from the current view's Columns first keeps repeated calls from stacking
            // handlers on the same collection.
            RemoveCollectionChanged();

            GridView grid = AssociatedObject.View as GridView;
            if (grid != null)
            {
                grid.Columns.CollectionChanged += Columns_CollectionChanged;
                isInitialized = true;
                DispatcherSizeChanged();
            }
        }
        private void RemoveCollectionChanged()
        {
            GridView grid = AssociatedObject.View as GridView;
            if (grid != null)
            {
                grid.Columns.CollectionChanged -= Columns_CollectionChanged;
                isInitialized = false;
            }
        }
        /// <summary>
        /// Add and Remove keep the per-column Width listeners in step and refit. Move, for example
        /// from dragging a header, refits only when the behaviour is not itself reordering, as
        /// ReadColumnConfiguration does. Other actions change nothing here.
        /// </summary>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GridViewColumn newItem in e.NewItems)
                {
                    AddGridViewColumnProperty(newItem);
                }
                ReCalculateColumnSize();
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (GridViewColumn newItem in e.OldItems)
                {
                    RemoveGridViewColumnProperty(newItem);
                }
                ReCalculateColumnSize();
            }
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                if (!isResizingColumns)
                {
                    ReCalculateColumnSize();
                    GridView grid = AssociatedObject.View as GridView;
                    if (grid != null)
                    {
                        var sv = GetScrollViewer(AssociatedObject) as ScrollViewer;
                        if (sv != null)
                        {
                            // Second pass with no current column, so star columns are scaled
                            // across the whole row in the new order.
                            this.FitColumn(grid.Columns, null, sv.ViewportWidth);
                        }
                    }
                }
            }
        }
        private void AddGridViewColumnProperty(GridViewColumn column)
        {
            // Each later change of this column's Width calls ColumnWidthChanged, including changes
            // the behaviour makes itself, which the flag then filters out.
            DependencyPropertyDescriptor.FromProperty(GridViewColumn.WidthProperty, typeof(GridViewColumn)).AddValueChanged(column, ColumnWidthChanged);
        }
        private void RemoveGridViewColumnProperty(GridViewColumn column)
        {
            DependencyPropertyDescriptor.FromProperty(GridViewColumn.WidthProperty, typeof(GridViewColumn)).RemoveValueChanged(column, ColumnWidthChanged);
        }
        private void ColumnWidthChanged(object sender, EventArgs e)
        {
            // The changed column is passed on so that FitColumn treats it as the one being widened
            // and adjusts only the columns after it.
            ReCalculateColumnSize(sender as GridViewColumn);
        }

        private void ReCalculateColumnSize()
        {
            ReCalculateColumnSize(null);
        }
        private void ResizeColumn(GridViewColumn gvc = null)
        {
            if (isResizingColumns)
            {
                return;
            }

            // Set before FitColumn writes widths, so those writes, which raise ColumnWidthChanged,
            // return at once instead of recursing.
            isResizingColumns = true;
            GridView grid = AssociatedObject.View as GridView;
            if (grid != null)
            {
                var sv = GetScrollViewer(AssociatedObject) as ScrollViewer;
                if (sv != null)
                {
                    this.FitColumn(grid.Columns, gvc, sv.ViewportWidth);
                }
            }
            // Reapplies sort-direction markers after the fit.
            UpdateSortView(this, new DependencyPropertyChangedEventArgs());
            isResizingColumns = false;
        }
        private void ReCalculateColumnSize(GridViewColumn gvc)
        {
            if (isResizingColumns)
            {
                return;
            }

            // The fit runs at once; saving is queued at Loaded priority. That is below Render, so
            // a resize already queued at Render runs before the save.
            ResizeColumn(gvc);

            if (dispatcherOperationSave == null || dispatcherOperationSave.Status != DispatcherOperationStatus.Pending)
            {
                dispatcherOperationSave = AssociatedObject.Dispatcher.BeginInvoke(() => SaveColumnConfiguration(), System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }
        private void SaveColumnConfiguration()
        {
            GridView grid = AssociatedObject.View as GridView;
            if (grid != null)
            {
                GridViewColumnsDataCollection gridViewColumnConfiguration = new GridViewColumnsDataCollection();
                foreach (var item in grid.Columns)
                {
                    // Only columns whose Header is a GridViewColumnData are recorded, in current
                    // display order. The name stored is that object's Header text.
                    var formGridViewColumn = item.Header as GridViewColumnData;
                    if (formGridViewColumn != null)
                    {
                        gridViewColumnConfiguration.Columns.Add(new GridViewColumnConfiguration()
                        {
                            ColumnName = formGridViewColumn.Header.ToString(),
                            ColumnSize = item.Width
                        });
                    }
                }
                if (SortColumnHeader != null)
                {
                    gridViewColumnConfiguration.ColumnSortDirection = SortColumnDirection;
                    gridViewColumnConfiguration.ColumnSortName = (SortColumnHeader as GridViewColumnData).Header.ToString();
                }
                // Assigned to columnLastConfiguration before ColumnConfiguration, so the property
                // callback sees an equal value and does not reload what was just saved.
                columnLastConfiguration = MultiDataContractSerializer.Serialize(gridViewColumnConfiguration, MultiDataContractSerializerType.Json);
                ColumnConfiguration = columnLastConfiguration;

                // Resize permissions are recomputed after the save, because the column order may
                // have changed.
                CanResizeColumnSetting();
            }
            else
            {
                ColumnConfiguration = string.Empty;
            }
        }
        private void LoadColumnConfiguration()
        {
            // When the flag is still set, either from UpdateConfiguration or because
            // ReadColumnConfiguration applied a non-empty string, the following
            // ReCalculateColumnSize returns at once. The flag is cleared only afterwards.
            ReadColumnConfiguration();
            ReCalculateColumnSize();
            isResizingColumns = false;
        }
        private void ReadColumnConfiguration()
        {
            GridView grid = AssociatedObject.View as GridView;

            if (grid != null && !String.IsNullOrWhiteSpace(ColumnConfiguration))
            {
                // Saved names are matched with object.Equals against each column's
                // GridViewColumnData.Header, so a header object only matches a name it equals,
                // such as a string with the same text.
                GridViewColumnsDataCollection gridViewColumnConfiguration = MultiDataContractSerializer.Deserialize<GridViewColumnsDataCollection>(ColumnConfiguration, MultiDataContractSerializerType.Json);
                int columnOrder = 0;
                // Set before moving and sizing so the resulting Move and Width notifications
                // neither refit nor save.
                isResizingColumns = true;
                foreach (GridViewColumnConfiguration column in gridViewColumnConfiguration.Columns)
                {
                    GridViewColumn gridViewColumn = grid.Columns.FirstOrDefault(x =>
                    {
                        var formGridViewColumn = x.Header as GridViewColumnData;
                        return (formGridViewColumn != null) && object.Equals(formGridViewColumn.Header, column.ColumnName);
                    });
                    if (gridViewColumn != null)
                    {
                        // Each matched name is moved to the next free slot. Example: columns A,B,C
                        // with saved order B,A: B moves from 1 to 0 giving B,A,C; A is already at
                        // 1; C keeps the remaining place. Unknown names are skipped without
                        // advancing the slot. A repeated name moves the same column again.
                        grid.Columns.Move(grid.Columns.IndexOf(gridViewColumn), columnOrder);
                        columnOrder++;
                        // Stored widths of 10 or less become 10; for example a saved 4 is applied
                        // as 10.
                        gridViewColumn.Width = column.ColumnSize > 10 ? column.ColumnSize : 10;
                    }
                }

                // The sort is restored only if a column with the saved name exists; otherwise the
                // current sort properties stay unchanged.
                if (!String.IsNullOrEmpty(gridViewColumnConfiguration.ColumnSortName))
                {
                    GridViewColumn gridViewColumn = grid.Columns.FirstOrDefault(x =>
                    {
                        var formGridViewColumn = x.Header as GridViewColumnData;
                        return (formGridViewColumn != null) && object.Equals(formGridViewColumn.Header, gridViewColumnConfiguration.ColumnSortName);
                    });
                    if (gridViewColumn != null)
                    {
                        SortColumnHeader = gridViewColumn.Header;
                        SortColumnDirection = gridViewColumnConfiguration.ColumnSortDirection;
                    }
                }

                // Runs whenever a non-empty configuration was read, even if it held no sort.
                if (SortColumnCommand != null)
                {
                    SortColumnCommand.Execute(this);
                }
            }
        }

        internal void FitColumn(ICollection<GridViewColumn> collection, GridViewColumn currentColumn, double fitWidth)
        {
            double totalWidth = 0;
            double totalWidthWithoutStaticColumn = 0;
            // Adjusting the last column has nothing after it to absorb the change, so it is
            // handled as a full refit.
            if (currentColumn == collection.LastOrDefault())
            {
                currentColumn = null;
            }
            List<GridViewColumn> liczinika = new List<GridViewColumn>();
            foreach (GridViewColumn gvc in collection)
            {
                // Columns whose Width is NaN, which GridViewColumn uses for automatic width, are
                // set to 1 before any sums are taken.
                if (Double.IsNaN(gvc.Width))
                {
                    gvc.Width = 1;
                }
            }
            //Ustawienie szerokości minimalnej dla kolumn stałych i obliczenie totalWidth dla kolumn stałych
            if (currentColumn == null)
            {
                // In a full refit every star column is scaled and pixel columns keep their widths.
                // Example: viewport 800, two pixel columns of 100 and star columns of 100 and 300
                // give ratio (800-200)/400 = 1.5, so the stars become 150 and 450.
                liczinika.AddRange(collection.Where(x => GridViewColumnParameterAttached.GetWidthType(x) == GridUnitType.Star));

                foreach (var item in collection.Where(x => ((x.Width < this.MinWidth) && (GridViewColumnParameterAttached.GetWidthType(x) != GridUnitType.Star))))
                {
                    item.Width = MinWidth;
                }

                totalWidthWithoutStaticColumn = collection.Where(x => GridViewColumnParameterAttached.GetWidthType(x) == GridUnitType.Star).Sum(x => x.Width);

                totalWidth = collection.Where(x => GridViewColumnParameterAttached.GetWidthType(x) == GridUnitType.Pixel).Sum(x => x.Width);

                // Auto width types are rejected with an exception, and this happens after the
                // minimum widths above have already been applied.
                if (collection.Any(x => GridViewColumnParameterAttached.GetWidthType(x) == GridUnitType.Auto))
                {
                    throw new Exception("Parametr auto nie jest obsługiwany.");
                }
            }
            else //poszerzanie kolumny
            {
                // zmiana becomes true once the walk reaches the changed column; non-pixel columns
                // after that point are collected for scaling. r is the 1-based position of the
                // current item.
                bool zmiana = false;
                int r = 0;
                foreach (var item in collection)
                {
                    r++;
                    // Pixel columns are never scaled; their width simply counts as used space.
                    if (GridViewColumnParameterAttached.GetWidthType(item) == GridUnitType.Pixel)
                    {
                        if (item == currentColumn)
                        {
                            zmiana = true;
                        }
                        totalWidth = totalWidth + item.Width;
                        continue;
                    }
                    if (!zmiana)
                    {
                        // A column at or before the changed one may not grow past the space that
                        // leaves MinWidth for every column after it, pixel ones included. Example:
                        // viewport 500, MinWidth 40, stars A,B,C each 150, A widened to 450: A is
                        // cut to 420, then B to 40 and C to 40.
                        if ((item.Width + totalWidth) > fitWidth - (this.MinWidth * (collection.Count() - r)))
                        {
                            // After clamping, the loop continues before the current-column check,
                            // so zmiana stays false and the following columns are clamped the same
                            // way.
                            item.Width = fitWidth - totalWidth - (this.MinWidth * (collection.Count() - r));
                            totalWidth = totalWidth + item.Width;
                            continue;
                        }
                        totalWidth = totalWidth + item.Width;
                        if (item == currentColumn)
                        {
                            zmiana = true;
                        }
                        // A column wide enough keeps its width; the last column also keeps it once
                        // the changed column has been passed. Otherwise the column falls through
                        // to scaling.
                        if ((item.Width >= MinWidth) && (!(collection.Last() == item) | zmiana))
                        {
                            continue;
                        }
                    }
                    // The scaling base counts each column as at least MinWidth and at most the
                    // viewport.
                    totalWidthWithoutStaticColumn = totalWidthWithoutStaticColumn + Math.Min(Math.Max(item.Width, MinWidth), fitWidth);
                    liczinika.Add(item);
                }
            }

            // Columns after the changed one share the space left over. Example: viewport 500,
            // stars A=300 (changed), B=150, C=150: ratio (500-300)/300 gives B and C about 100
            // each. With no collected columns the loop below does nothing.
            var ratio = ((fitWidth - totalWidth) / totalWidthWithoutStaticColumn);
            foreach (GridViewColumn item in liczinika)
            {
                // Scaled widths never go below MinWidth, so the row can end up wider than the
                // viewport.
                item.Width = Math.Max(MinWidth, item.Width * ratio);

            }
        }

        public void ColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            var control = e.OriginalSource as Control;
            // The handler is registered for every ButtonBase click inside the ListView but acts
            // only when the click comes from a Control named PART_Sort.
            if (control != null && control.Name == "PART_Sort")
            {
                // Keeps width changes caused by the sort update from triggering a refit before the
                // flag is cleared at the end.
                isResizingColumns = true;
                var columnHeader = WPFCommonFunctions.FindVisualParent<GridViewColumnHeader>(control);
                var listView = WPFCommonFunctions.FindVisualParent<ListView>(columnHeader);

                // A new column starts with the registered default direction; clicking the current
                // sort column again toggles between Ascending and Descending.
                if (SortColumnHeader == null || !SortColumnHeader.Equals(columnHeader.Column.Header))
                {
                    SortColumnDirection = (ListSortDirection)SortColumnDirectionProperty.DefaultMetadata.DefaultValue;
                    // A header that is not a GridViewColumnData leaves SortColumnHeader null.
                    SortColumnHeader = columnHeader.Column.Header as GridViewColumnData;
                }
                else if (SortColumnDirection == ListSortDirection.Ascending)
                {
                    SortColumnDirection = ListSortDirection.Descending;
                }
                else
                {
                    SortColumnDirection = ListSortDirection.Ascending;
                }

                // Saving is queued so the new sort is stored with the column layout, unless a save
                // is already pending.
                if (dispatcherOperationSave == null || dispatcherOperationSave.Status != DispatcherOperationStatus.Pending)
                {
                    dispatcherOperationSave = AssociatedObject.Dispatcher.BeginInvoke(() => SaveColumnConfiguration(), System.Windows.Threading.DispatcherPriority.Loaded);
                }

                UpdateSortView(this, new DependencyPropertyChangedEventArgs());

                if (SortColumnCommand != null)
                {
                    SortColumnCommand.Execute(this);
                }
                isResizingColumns = false;
            }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old list to the new one, then rebuilds
        /// the grid columns from the new list.
        /// </summary>
        private static void SynchronizeColumns(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ListViewColumnArrangeBehaviour behaviour)
            {
                if (e.OldValue is INotifyCollectionChanged oldValue)
                {
                    oldValue.CollectionChanged -= behaviour.GridViewColumnsChanged;
                }

                if (e.NewValue is INotifyCollectionChanged newValue)
                {
                    newValue.CollectionChanged += behaviour.GridViewColumnsChanged;
                }

                behaviour.RebuildColumns();
            }
        }

        private void GridViewColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void RebuildColumns()
        {
            // Set first so that the Clear, the Adds and the Width assignments during the rebuild
            // neither refit nor save.
            isResizingColumns = true;
            GridView grid = this.AssociatedObject.View as GridView;
            if (grid == null || ColumnsCollection == null)
            {
                return;
            }
            // Without the Columns subscription, Remove and Add notifications would not maintain
            // Width listeners, so the rebuild detaches and attaches them itself.
            if (!isInitialized)
            {
                foreach (GridViewColumn column in grid.Columns)
                {
                    this.RemoveGridViewColumnProperty(column);
                }
            }
            grid.Columns.Clear();

            foreach (GridViewColumnData item in ColumnsCollection)
            {
                // Each column needs a resource keyed "DataTemplate" followed by its header text,
                // for example "DataTemplateName" for header Name. Items without one are logged and
                // left out, so the grid can end up with fewer columns than the list.
                var template = AssociatedObject.TryFindResource("DataTemplate" + item.Header?.ToString()) as DataTemplate;
                if (template != null)
                {
                    var gridColumn = new GridViewColumn
                    {
                        Header = item,
                        HeaderContainerStyle = AssociatedObject.TryFindResource("Application.ListGridView.ColumnHeader") as Style,
                        CellTemplate = template,
                        Width = item.Width
                    };
                    GridViewColumnParameterAttached.SetCanSort(gridColumn, item.CanSort);
                    GridViewColumnParameterAttached.SetCanResize(gridColumn, item.CanResize);
                    GridViewColumnParameterAttached.SetWidthType(gridColumn, item.GridUnitType);
                    if (!isInitialized)
                    {
                        AddGridViewColumnProperty(gridColumn);
                    }
                    grid.Columns.Add(gridColumn);
                }
                else
                {
                    LogFile.Report(System.Diagnostics.TraceEventType.Error, new Exception($"DataTemplate \"DataTemplate{item.Header}\" not found in resources"));
                }
            }

            // Overrides the CanResize values set above according to star-column position.
            CanResizeColumnSetting();

            isResizingColumns = false;
            // The stored layout is applied to the fresh columns, followed by a refit and a refresh
            // of the sort markers.
            LoadColumnConfiguration();
            ReCalculateColumnSize();
            UpdateSortView(this, new DependencyPropertyChangedEventArgs());
        }

        /// <summary>
        /// Walks the columns from last to first, so a column stays resizable only if its data
        /// allows it and some column to its right is a star column. Example: [A pixel, B star, C
        /// pixel] gives C false, B false and A its own CanResize.
        /// </summary>
        private void CanResizeColumnSetting()
        {
            GridView grid = AssociatedObject.View as GridView;
            if (grid == null || ColumnsCollection == null)
            {
                return;
            }
            bool disableResize = false;
            foreach (GridViewColumn gvc in grid.Columns.Reverse())
            {
                var gridViewColumnData = ColumnsCollection.FirstOrDefault(x => object.Equals(x, gvc.Header));
                if (gridViewColumnData != null)
                {
                    // The non-short-circuit & yields false for every column before any star column
                    // has been seen.
                    GridViewColumnParameterAttached.SetCanResize(gvc, gridViewColumnData.CanResize & disableResize);
                    if (gridViewColumnData.GridUnitType == GridUnitType.Star)
                    {
                        disableResize = true;
                    }
                }
            }
        }

        /// <summary>
        /// Registered for PreviewMouseDown on the ListView. Finds the row under the pointer by hit
        /// testing and selects its data item; clicks not inside a row presenter leave the selection
        /// as it is.
        /// </summary>
        private void RowClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                HitTestResult r = VisualTreeHelper.HitTest(element, e.GetPosition(element));
                var result = WPFCommonFunctions.FindVisualParent<GridViewRowPresenter>(r.VisualHit);
                if (result != null)
                {
                    AssociatedObject.SelectedItem = result.DataContext;
                }
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler instances are created fresh on each load and stored for
            // RemoveAllHandler.
            columnHeaderRoutedEventHandler = new RoutedEventHandler(ColumnHeaderClick);
            rowRoutedEventHandler = new MouseButtonEventHandler(RowClick);
            this.AssociatedObject.SizeChanged += SizeChanged;

            var sv = WPFCommonFunctions.FindVisualChild<ScrollViewer>(this.AssociatedObject);
            if (sv != null)
            {
                sv.ScrollChanged += Sv_ScrollChanged;
            }

            DependencyPropertyDescriptor.FromProperty(ListView.ViewProperty, typeof(ListView)).AddValueChanged(this.AssociatedObject, ViewChanged);
            // Header buttons raise a bubbling Click, so one handler on the ListView receives the
            // clicks of all columns.
            this.AssociatedObject.AddHandler(ButtonBase.ClickEvent, columnHeaderRoutedEventHandler);
            this.AssociatedObject.AddHandler(Control.PreviewMouseDownEvent, rowRoutedEventHandler);

            if (this.AssociatedObject.View is GridView loadedGrid)
            {
                foreach (GridViewColumn column in loadedGrid.Columns)
                {
                    // Removing before adding keeps a column from getting two Width listeners when
                    // the list is loaded again.
                    RemoveGridViewColumnProperty(column);
                    AddGridViewColumnProperty(column);
                }
            }

            // Attaches the Columns listener and queues the first fit.
            ViewChanged(sender, e);
        }

        private void Sv_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only viewport width changes, such as a vertical scrollbar appearing or disappearing,
            // trigger a refit; plain scrolling does not.
            if (sender is ScrollViewer && e.ViewportWidthChange != 0)
            {
                ViewChanged(sender, e);
            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            // Loaded and Unloaded stay subscribed, so a later load wires everything up again.
            RemoveAllHandler();
        }

        /// <summary>
        /// Unlike Unloaded, detaching also drops the Loaded and Unloaded subscriptions.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            RemoveAllHandler();
        }

        private void RemoveAllHandler()
        {
            this.AssociatedObject.SizeChanged -= SizeChanged;
            RemoveCollectionChanged();

            ListView listView = this.AssociatedObject;
            if (listView != null)
            {
                GridView grid = listView.View as GridView;
                if (grid != null)
                {
                    foreach (GridViewColumn column in grid.Columns)
                    {
                        // Detaches the Width listener from every column currently in the grid.
                        RemoveGridViewColumnProperty(column);
                    }
                }
            }

            DependencyPropertyDescriptor.FromProperty(ListView.ViewProperty, typeof(ListView)).RemoveValueChanged(this.AssociatedObject, ViewChanged);
            if (columnHeaderRoutedEventHandler != null)
            {
                this.AssociatedObject.RemoveHandler(ButtonBase.ClickEvent, columnHeaderRoutedEventHandler);
                columnHeaderRoutedEventHandler = null;
            }
            if (rowRoutedEventHandler != null)
            {
                this.AssociatedObject.RemoveHandler(Control.PreviewMouseDownEvent, rowRoutedEventHandler);
                rowRoutedEventHandler = null;
            }

            var sv = WPFCommonFunctions.FindVisualChild<ScrollViewer>(this.AssociatedObject);
            if (sv != null)
            {
                sv.ScrollChanged -= Sv_ScrollChanged;
            }
        }
    }
}
