/*
 * Arranges the elements of Source in a table, each placed by its attached Row, Column, RowSpan and
 * ColumnSpan values. RefreshView runs when Source, FillEmptyGrid, BorderThickness or the inner
 * line sizes change, and on each change of an observable Source; it moves every element into a
 * KTableRow picked by its Row and rebuilds one child KSekcja per row. CalculateMeasureChild turns
 * the absolute and star column definitions into ColumnsWidth, measures the children of every row
 * against those widths, scales the columns to the available width and returns that width with the
 * given row's height. Both methods use ColumnsWidth, scaleX and rowPaginationControl, so
 * RefreshView must build the rows before measuring can size them.
 */
using DalbeBex.Collections;
using DalbeBex.Common;
using DalbeBex.Controls;
using DalbeBex.Controls.Primitive;
using DalbeBex.Controls.Visual.TreeHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
    public class KTable : System.Windows.Controls.Control, DalbeBex.Content.Documents.IControlKSekcja
    {
        private Size sizeMeasureEntry; //Rozmiar przekazany do pomiarów, do poprawnego obliczenia zmiany rozmiarów figury (w przypadku gdy figura nie zmieści się na stronie)
        /// <summary>
        /// resizeLock guards the writes to isResizing, which NewGrid_SizeChanged uses to ignore
        /// SizeChanged events raised while it is re-subscribing.
        /// </summary>
        private readonly object resizeLock = new object();
        private bool isResizing;
        /// <summary>
        /// Recreated on each CalculateMeasureChild with one entry per column definition; positive
        /// infinity marks a non-absolute column whose width is not resolved yet, and after the call
        /// the absolute and star entries hold the final widths, scaled and floored, which
        /// MeasureChildHeight sums over a cell's span.
        /// </summary>
        internal double[] ColumnsWidth;            // Tablica przechowująca maksymalne wewnętrzne dopuszczalne szerokości kolum, tzn. wewnętrzne podejście do zachowań takich jak ColumnDefinitions
        /// <summary>
        /// This property, like Source, BorderThickness and both inner line sizes, uses
        /// UpdateDataType_PropertyChanged, so setting any of them rebuilds the whole table through
        /// RefreshView.
        /// </summary>
        public static readonly DependencyProperty FillEmptyGridProperty = DependencyProperty.Register("FillEmptyGrid",
            typeof(bool),
            typeof(KTable), new PropertyMetadata(true, UpdateDataType_PropertyChanged));
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source",
            typeof(IEnumerable<DependencyObject>),
            typeof(KTable), new PropertyMetadata(UpdateDataType_PropertyChanged));
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness",
            typeof(Thickness),
            typeof(KTable), new PropertyMetadata(new Thickness(2, 2, 2, 2), UpdateDataType_PropertyChanged));
        public static readonly DependencyProperty InnerLineSizeProperty = DependencyProperty.Register("InnerLineSize",
            typeof(double),
            typeof(KTable), new PropertyMetadata(1d, UpdateDataType_PropertyChanged));
        public static readonly DependencyProperty InnerLineSizeDifferentGroupProperty = DependencyProperty.Register("InnerLineSizeDifferentGroup",
            typeof(double),
            typeof(KTable), new PropertyMetadata(2d, UpdateDataType_PropertyChanged));
        /// <summary>
        /// Has no change callback, so switching it takes effect only on the next RefreshView, which
        /// then clears ColumnDefinitions and grows them again from the elements' Column and
        /// ColumnSpan.
        /// </summary>
        public static readonly DependencyProperty IsColumnAutogenerateProperty = DependencyProperty.Register("IsColumnAutogenerate",
            typeof(bool),
            typeof(KTable), new PropertyMetadata(false));
        /// <summary>
        /// The default is null and the constructor gives each table its own collection, so tables
        /// never share one column collection through the metadata default.
        /// </summary>
        public static readonly DependencyProperty ColumnDefinitionsProperty = DependencyProperty.Register("ColumnDefinitions",
            typeof(KColumnDefinitionCollection),
            typeof(KTable), new PropertyMetadata(null));
        /// <summary>
        /// Row, Column and both spans are read by RefreshView to choose a row and by the measuring
        /// methods to sum column widths; the spans default to 1, so an element covers one cell
        /// unless set otherwise.
        /// </summary>
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int),
            typeof(KTable), new PropertyMetadata(0, UpdateElement));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column",
            typeof(int), typeof(KTable), new PropertyMetadata(0, UpdateElement));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan",
            typeof(int), typeof(KTable), new PropertyMetadata(1, UpdateElement));
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan",
            typeof(int), typeof(KTable), new PropertyMetadata(1, UpdateElement));
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.RegisterAttached("GroupName",
            typeof(string), typeof(KTable), new PropertyMetadata(string.Empty, UpdateElement));
        /// <summary>
        /// Set by RefreshView to the KTableRow the element was placed in, and read by
        /// MeasureChildWidth to get that row's border values for the element; its callback acts
        /// only on a KTable, so setting it on an element refreshes nothing.
        /// </summary>
        internal static readonly DependencyProperty KTableRowProperty = DependencyProperty.RegisterAttached("KTableRow", typeof(KTableRow),
            typeof(KTable), new PropertyMetadata(null, UpdateDataType_PropertyChanged));
        /// <summary>
        /// Scale factor from the last CalculateMeasureChild, never above 1.
        /// </summary>
        internal double scaleX = 1;
        /// <summary>
        /// Holds one KTableRow per row index, so the list index equals the row number; RefreshView
        /// fills it up to the largest Row plus RowSpan, which can leave rows that only a span
        /// reaches without children.
        /// </summary>
        internal List<KTableRow> rowPaginationControl = new List<KTableRow>();

        public IEnumerable<DependencyObject> Source
        {
            get { return (IEnumerable<DependencyObject>)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        public bool FillEmptyGrid
        {
            get { return (bool)GetValue(FillEmptyGridProperty); }
            set { SetValue(FillEmptyGridProperty, value); }
        }
        public Thickness BorderThickness
        {
            get { return (Thickness)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }
        public double InnerLineSize
        {
            get { return (double)GetValue(InnerLineSizeProperty); }
            set { SetValue(InnerLineSizeProperty, value); }
        }
        public double InnerLineSizeDifferentGroup
        {
            get { return (double)GetValue(InnerLineSizeDifferentGroupProperty); }
            set { SetValue(InnerLineSizeDifferentGroupProperty, value); }
        }
        public bool IsColumnAutogenerate
        {
            get { return (bool)GetValue(IsColumnAutogenerateProperty); }
            set { SetValue(IsColumnAutogenerateProperty, value); }
        }
        public KColumnDefinitionCollection ColumnDefinitions
        {
            get { return (KColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); }
            set { SetValue(ColumnDefinitionsProperty, value); }
        }
        public DalbeBex.Content.Documents.KSekcja KSekcja { get; private set; }
        /// <summary>
        /// Points the default style key at KTable so the theme style and template apply;
        /// RefreshView looks in that template for a Panel named PART_Children.
        /// </summary>
        static KTable()
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(KTable),
                new FrameworkPropertyMetadata(typeof(KTable)));
        }
        public KTable()
        {
            ColumnDefinitions = new KColumnDefinitionCollection(this);
            // The table as a whole is a hidden, collapsed section; RefreshKSekcja gives it one
            // child section per row.
            this.KSekcja = new Content.Documents.KSekcja(this, true) { HiddenAndCollapsed = true }; ; //Cała Tabela ma własciwośc sekcji ponieważ istnieją dodatkowo tabele w dokumentach
        }
        private static void UpdateElement(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is FrameworkElement)) return;
            if (((FrameworkElement)obj).Parent is KTableRow)
            {
                var parent = ((FrameworkElement)obj).Parent as KTableRow;
                _ = parent.ToString();
            }
        }
        /// <summary>
        /// Shared change callback: it moves the CollectionChanged subscription from the old value
        /// to the new one when either is an observable collection, then rebuilds the table; for
        /// values that are not collections only the rebuild runs, and for objects other than a
        /// KTable nothing happens.
        /// </summary>
        private static void UpdateDataType_PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is INotifyCollectionChanged oldBindingList && obj is KTable oldTable)
            {
                oldBindingList.CollectionChanged -= oldTable.Table_SourceCollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged newBindingList && obj is KTable newTable)
            {
                newBindingList.CollectionChanged += newTable.Table_SourceCollectionChanged;
            }
            if (obj is KTable tab)
            {
                tab.RefreshView();
            }
        }
        /// <summary>
        /// Forwards with the table as sender, because Source_CollectionChanged acts only when the
        /// sender is a KTable; any add, remove, move or reset rebuilds the whole table.
        /// </summary>
        private void Table_SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Source_CollectionChanged(this, e);
        }
        private static void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender is KTable tab)
            {
                tab.RefreshView();
            }
        }
        /// <summary>
        /// Checks whether any element already placed in a row covers the cell, with spans as
        /// half-open ranges: an element at Column 1 with ColumnSpan 2 covers columns 1 and 2 but
        /// not 3. It returns false until RefreshView has built the rows.
        /// </summary>
        public bool HasElementAt(int row, int column)
        {
            foreach (var k in this.rowPaginationControl)
            {
                foreach (UIElement r in k.Children)
                {
                    var co = KTable.GetColumn(r);
                    var ro = KTable.GetRow(r);
                    var coS = KTable.GetColumnSpan(r);
                    var roS = KTable.GetRowSpan(r);
                    if (column >= co && column < (coS + co) && row >= ro && row < (roS + ro))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// With no column definitions it measures every visible Source element at the full size and
        /// returns the largest width and height, leaving ColumnsWidth empty; otherwise it rebuilds
        /// ColumnsWidth, measures all rows and rescales the columns.
        /// </summary>
        internal Size CalculateMeasureChild(Size size, KTableRow tableRow)
        {
            this.sizeMeasureEntry = size;
            var nonAbsoluteColumDefinition = new bool[ColumnDefinitions.Count];
            // Początkowe obliczenia do wstępnej szerokości dla wszystkich kolumnw
            ColumnsWidth = new double[ColumnDefinitions.Count];
            if (ColumnDefinitions.Count == 0)
            {
                var desiredSize = new Size(0, 0);
                foreach (var row in Source)
                {
                    if (row != null && ((UIElement)row).IsVisible)
                    {
                        ((UIElement)row).Measure(new Size(size.Width, size.Height));
                        desiredSize = new Size(Math.Max(desiredSize.Width, ((UIElement)row).DesiredSize.Width), Math.Max(desiredSize.Height, ((UIElement)row).DesiredSize.Height));
                    }
                }
                return desiredSize;
            }
            // Absolute columns take floor(min(Width, MaxWidth)), so Width 120.7 with MaxWidth 100
            // gives 100; every other column starts as positive infinity, which the sums below
            // skip.
            foreach (var col in ColumnDefinitions)
            {
                var index = ColumnDefinitions.IndexOf(col);
                if (col.Width.IsAbsolute)
                {
                    ColumnsWidth[index] = Math.Floor(Math.Min(col.Width.Value, col.MaxWidth));
                    nonAbsoluteColumDefinition[index] = true;
                }
                else
                {
                    ColumnsWidth[index] = double.PositiveInfinity;
                }
            }
            // Ustawianie minimalnego wewnętrzengo rozmiaru w łączeniu z ELEMENTAMI
            var sumWidthUsed = ColumnsWidth.Where(x => !double.IsInfinity(x)).Sum();
            // Gives every visible Source element a first measure at the width left after the
            // absolute columns, so each has a DesiredSize before the column widths are adjusted.
            MeasureChildWidth(size, sumWidthUsed);
            // pSize is the width per star unit: 500 available, absolute columns summing to 200,
            // and columns of 1* and 2* give 300 / 3 = 100.
            var sumNonAbsoluteSizeX = ColumnDefinitions.Where(x => x.Width.IsStar).Sum(x => x.Width.Value);
            double pSize = (size.Width - sumWidthUsed) / (sumNonAbsoluteSizeX);
            foreach (var row in Source)
            {
                if (row != null && ((UIElement)row).IsVisible)
                {
                    var parent = KTable.GetColumn(row);
                    var parent2 = KTable.GetColumn(row);
                    double desiredWidth = 0;
                    List<int> indexCol = new List<int>();
                    for (int i = parent; i <= parent + parent2; i++)
                    {
                        if (i >= ColumnDefinitions.Count) break;
                        // An Auto-width column reached by this loop throws, so elements must sit
                        // in absolute or star columns.
                        if (ColumnDefinitions[i].Width.IsAuto)
                            throw new Exception("Obsługa IsAuto nie została do końca zdefiniowana. KTable nie obsługuje jej w tym momencie.");
                        if (ColumnDefinitions[i].Width.IsAbsolute)
                        {
                            desiredWidth += Math.Min(ColumnDefinitions[i].MaxWidth, ColumnDefinitions[i].Width.Value);
                        }
                        else
                        {
                            desiredWidth += Math.Min(ColumnDefinitions[i].MaxWidth, ColumnDefinitions[i].Width.Value * pSize);
                        }
                    }
                    if (desiredWidth < ((UIElement)row).DesiredSize.Width && indexCol.Count > 0)
                    {
                        var addRectMin = Math.Round((((UIElement)row).DesiredSize.Width - desiredWidth) / indexCol.Count);
                        foreach (var colIndex in indexCol.ToList())
                        {
                            //aktualizacja wszystkich postawowego rozmiaru w kolumnach*************
                            if (double.IsInfinity(ColumnsWidth[colIndex]))
                            {
                                ColumnsWidth[colIndex] = Math.Min(ColumnDefinitions[colIndex].MaxWidth, addRectMin);
                            }
                            else
                            {
                                ColumnsWidth[colIndex] = Math.Min(ColumnDefinitions[colIndex].MaxWidth, Math.Max(addRectMin, ColumnsWidth[colIndex]));
                            }
                        }
                    }
                }
            }

            //****** POZMIANA PODSTAWOWEJ SZEROKOŚCI KOLUMN W ODNIESIENIU DO ELEMENTÓW **********
            //Aktualizacja podstawowej szerokości w tablice ponieważ mogła zmienić się w odniesieniu do elementu
            sumWidthUsed = ColumnsWidth.Where(x => !double.IsInfinity(x)).Sum();
            //Obliczenie rozmiarów
            var pSize2 = (size.Width - sumWidthUsed) / (sumNonAbsoluteSizeX);
            //Ponowne ustawienie kolumn
            for (int i = 0; i < ColumnDefinitions.Count; i++)
            {
                // Star columns are resolved from the width left after all finite columns: with 500
                // available, 200 used and stars of 1* and 2*, they become 100 and 200, each capped
                // by MaxWidth.
                var col = ColumnDefinitions[i];
                if (col.Width.IsStar)
                {
                    ColumnsWidth[i] = Math.Round(Math.Min(pSize2 * col.Width.Value, col.MaxWidth));
                }
                // MinWidth is applied after the star step, to absolute and star columns alike, so
                // when MinWidth exceeds MaxWidth the larger MinWidth is kept.
                if (ColumnsWidth[i] < col.MinWidth) //nie może być mniej jednak ze minimum
                {
                    ColumnsWidth[i] = col.MinWidth;
                }
            }
            //*****************************************************************
            double desiredHeight = 0;
            // Every row is measured again because the column widths just changed, but only the
            // height of tableRow is kept; if tableRow is not in rowPaginationControl the returned
            // height is 0.
            foreach (var row in rowPaginationControl)
            {
                //UWAGA WAŻNE!!!!!!!!!!!!!
                //Rozmiary przekazywane sa przez siebie a nie z zewnątrz ponieważ po zmianie podstawowej kolumny należy zaktualizowac rozmiar wiersza do wiersza!
                if (row == tableRow)
                {
                    desiredHeight = MeasureChildHeight(size, row);

                }
                else
                {
                    MeasureChildHeight(size, row);
                }
            }
            // Shrinks the columns to fit: finite widths summing to 800 in a 600-wide space give
            // scaleX 0.75, so a 200 column becomes 150, while a sum below the width keeps scaleX
            // at 1. The row heights above were measured with the widths from before this scaling.
            scaleX = Math.Min(1, size.Width / ColumnsWidth.Where(x => !double.IsInfinity(x)).Sum());
            for (int i = 0; i < ColumnsWidth.Length; i++)
            {
                ColumnsWidth[i] = Math.Floor(ColumnsWidth[i] * scaleX);
            }
            // The width is the sum of the finite scaled columns, so after flooring it can fall
            // below size.Width.
            return new Size(ColumnsWidth.Where(x => !double.IsInfinity(x)).Sum(), desiredHeight);
        }

        /// <summary>
        /// Returns the tallest visible child's height plus its top and bottom border, rounded up.
        /// Each child is measured at the ColumnsWidth sum over its span, less its left and right
        /// border and a further 2, never below 0; its height is the given height less its vertical
        /// border. Columns past the end of ColumnsWidth drop out of the span. For columns of 100
        /// and 150, span 2 and borders of 1 and 2, the measure width is 250 - 3 - 2 = 245.
        /// </summary>
        private double MeasureChildHeight(Size size, KTableRow tableRow)
        {
            double maxHeight = 0;
            foreach (UIElement depObj in tableRow.Children)
            {
                if (depObj != null && depObj.IsVisible)
                {
                    double desiredWidth = 0;
                    double desiredHeight = size.Height;

                    var row = GetRow(depObj);
                    int column = GetColumn(depObj);
                    int columnSpan = GetColumnSpan(depObj);
                    Thickness borderSpace = tableRow.GetBorderElementValue(depObj);
                    for (int i = column; i < column + columnSpan; i++)
                    {
                        if (i >= ColumnsWidth.Length) break;
                        desiredWidth += ColumnsWidth[i];
                    }
                    //Zmniejszenei o border w inner
                    desiredWidth = Math.Max(desiredWidth - borderSpace.Left - borderSpace.Right, 0);
                    desiredHeight = Math.Max(desiredHeight - borderSpace.Top - borderSpace.Bottom, 0);
                    depObj.Measure(new Size(Math.Max(desiredWidth - 2, 0), desiredHeight));
                    maxHeight = Math.Ceiling(Math.Max(depObj.DesiredSize.Height + borderSpace.Top + borderSpace.Bottom, maxHeight));
                }
            }
            return maxHeight;
        }

        //Obliczanie wielkości komórki na podstawie wielkości niezbędnej dla wszystkich elementów np. jeeżli w wierszu jest pole wybierania to układ ten będzie ok. 25 px na wysoość, otóż "wymuszamy rozciąnięcie
        //komórek, lub wyciągnięcie pustych komórek do maksymalnego rozmiatu, muszą się one wiec wyrównać.
        private void MeasureChildWidth(Size size, double sumWidthUsed)
        {
            // Each visible element is measured once, before star columns are resolved, at the
            // available width minus sumWidthUsed, never below its own left and right border;
            // adding an infinite column width makes the measure width unbounded.
            foreach (UIElement col in Source)
            {
                if (col != null && col.IsVisible)
                {
                    var row = GetColumn(col);
                    int column = KTable.GetColumn(col);
                    var kTableRow = GetKTableRow(col);
                    // An element not yet placed in a KTableRow is measured with no border.
                    var borderElement = kTableRow == null ? new Thickness(0) : kTableRow.GetBorderElementValue(col);
                    double columnWidthInfinity = 0;
                    for (int i = column; i < column + KTable.GetColumn(col); i++)
                    {
                        if (i >= ColumnDefinitions.Count) break;
                        if (double.IsInfinity(ColumnsWidth[i]))
                        {
                            columnWidthInfinity += ColumnsWidth[i];
                        }
                    }
                    //WAŻNE!!!!!! To jest tylko jedno przejście gdyż trzeba dodać szerokość, która jest kolumną rozszerzoną bez ustawionej z góry szerokości, a więc szukamy tylko infinity'ych
                    //które powinien wyliczyć na następne podejście automat
                    sumWidthUsed += borderElement.Left + borderElement.Right;
                    var width = Math.Max(size.Width - sumWidthUsed + columnWidthInfinity, borderElement.Left + borderElement.Right);
                    col.Measure(new Size(width, size.Height));
                }
            }
        }
        /// <summary>
        /// Rebuilds the table from Source: clears the template panel and the row list, creates rows
        /// as needed, moves each FrameworkElement into the row given by its Row value, rebuilds the
        /// child sections and adds the rows back to the panel; items that are not FrameworkElements
        /// are skipped.
        /// </summary>
        public void RefreshView()
        {
            var panel = KVisualTreeHelper.FindChild<Panel>(this, "PART_Children");
            // Before the template is applied the panel is null, so this call still builds the rows
            // and sections but places them in no panel.
            if (panel != null)
                panel.Children.Clear();
            rowPaginationControl.Clear();
            //Czyszczenie, jeżei wszyskoe powinno być generowane na nowo
            if (IsColumnAutogenerate)
                ColumnDefinitions.Clear();
            // With no Source the table stays empty, and KSekcja keeps the child sections from the
            // previous refresh because RefreshKSekcja is not reached.
            if (Source == null)
                return;
            foreach (var item in Source.Where(x => x is FrameworkElement))
            {
                var element = (FrameworkElement)item;
                // Elements still belong to the KTableRow of a previous refresh, because clearing
                // the list does not empty the old rows, and a WPF element can have only one
                // parent, so the element is detached before it is added again.
                if (element.Parent != null)
                    WPFCommonFunctions.RemoveFromParent(element);
                if (IsColumnAutogenerate)
                {
                    // Adds plain column definitions until the count reaches Column + ColumnSpan:
                    // an element at Column 2 with ColumnSpan 2 ensures at least 4 columns.
                    for (int i = ColumnDefinitions.Count; i < GetColumn(element) + GetColumnSpan(element); i++)
                    {
                        var col = new System.Windows.Controls.ColumnDefinition();
                        this.ColumnDefinitions.Add(col);
                    }
                }
                // Rows are created up to Row + RowSpan, but the element goes only into the row at
                // its Row index: Row 3 with RowSpan 2 ensures rows 0 to 4 and puts the element in
                // row 3.
                for (int i = this.rowPaginationControl.Count; i < GetRow(element) + GetRowSpan(element); i++)
                {
                    var k = new DalbeBex.Controls.Primitive.KTableRow(this)
                    {
                        Name = "Test" + i.ToString(),
                        DataContext = this,
                        HorizontalAlignment = this.HorizontalAlignment,

                    };
                    rowPaginationControl.Add(k);
                }
                var tableRow = rowPaginationControl[GetRow(element)];
                SetKTableRow(element, tableRow);
                tableRow.Children.Add(element);
            }

            // Must follow the row loop, since it creates one child section per row in
            // rowPaginationControl.
            RefreshKSekcja();
            if (panel != null)
                foreach (var element in rowPaginationControl)
                    panel.Children.Add(element);
            base.InvalidateVisual();
        }
        /// <summary>
        /// Replaces all child sections of KSekcja with one new section per row, in row order, each
        /// reporting page position changes to KSekcja_PagePositionChangedEvent.
        /// </summary>
        public void RefreshKSekcja()
        {
            this.KSekcja.Children_Clear();
            foreach (var element in this.rowPaginationControl)
            {
                var sekcja = new Content.Documents.KSekcja(element, true);
                sekcja.PagePositionChangedEvent += KSekcja_PagePositionChangedEvent;
                this.KSekcja.Children_Add(sekcja);
            }
        }

        /// <summary>
        /// When a row's section changes page position, each UserControl that is a direct child of
        /// that row gets the position info in its Tag, replacing any earlier Tag; other children
        /// are left alone.
        /// </summary>
        private void KSekcja_PagePositionChangedEvent(Content.Documents.KSekcja arg1, Content.Documents.KSekcjaPositionInfo arg2)
        {
            foreach (var item in ((KTableRow)arg1.ControlElement).Children)
            {
                if (item is UserControl user)
                {
                    user.Tag = arg2;
                }
            }
        }

        private IEnumerable<DependencyObject> GetKTableElementIn(int column, int row)
        {
            foreach (var item in this.Source)
            {
                if (GetColumn(item) >= column && GetRow(item) >= row && GetColumn(item) + GetColumnSpan(item) <= column && GetRow(item) + GetRowSpan(item) <= row)
                {
                    yield return item;
                }
            }
        }
        private void AddListernerToGrids()
        {
            for (int i = 0; i < KSekcja.Children_Count; i++)
            {
                if (KSekcja.Children_GetAt(i).ControlElement is Grid newGrid)
                    newGrid.SizeChanged += NewGrid_SizeChanged;
            }
        }
        /// <summary>
        /// Counterpart of AddListernerToGrids, which subscribes each child section whose control
        /// element is a Grid; removing first and then adding again leaves each Grid with a single
        /// subscription.
        /// </summary>
        private void RemoveListernerFromGrids()
        {
            for (int i = 0; i < KSekcja.Children_Count; i++)
            {
                if (KSekcja.Children_GetAt(i).ControlElement is Grid newGrid)
                    newGrid.SizeChanged -= NewGrid_SizeChanged;
            }
        }
        /// <summary>
        /// Re-subscribes the Grid handlers on a size change; the isResizing flag makes events
        /// raised during that re-subscription return at once.
        /// </summary>
        private void NewGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (isResizing)
                return;
            lock (resizeLock)
            {
                isResizing = true;
            }
            this.RemoveListernerFromGrids();
            this.AddListernerToGrids();
            lock (resizeLock)
            {
                isResizing = false;
            }
        }
        #region Mechanizmy rozciągania i ogranicznika

        /// <summary>
        /// Standard accessor pairs for the attached cell properties; Row and Column default to 0,
        /// the spans to 1 and GroupName to an empty string.
        /// </summary>
        public static int GetRow(DependencyObject obj)
        {
            return (int)obj.GetValue(RowProperty);
        }
        public static void SetRow(DependencyObject obj, int value)
        {
            obj.SetValue(RowProperty, value);
        }
        public static int GetColumn(DependencyObject obj)
        {
            return (int)obj.GetValue(ColumnProperty);
        }
        public static void SetColumn(DependencyObject obj, int value)
        {
            obj.SetValue(ColumnProperty, value);
        }
        public static int GetRowSpan(DependencyObject obj)
        {
            return (int)obj.GetValue(RowSpanProperty);
        }
        public static void SetRowSpan(DependencyObject obj, int value)
        {
            obj.SetValue(RowSpanProperty, value);
        }
        public static int GetColumnSpan(DependencyObject obj)
        {
            return (int)obj.GetValue(ColumnSpanProperty);
        }
        public static void SetColumnSpan(DependencyObject obj, int value)
        {
            obj.SetValue(ColumnSpanProperty, value);
        }
        public static string GetGroupName(DependencyObject obj)
        {
            return (string)obj.GetValue(GroupNameProperty);
        }
        public static void SetGroupName(DependencyObject obj, string value)
        {
            obj.SetValue(GroupNameProperty, value);
        }

        /// <summary>
        /// Validates both spans before setting anything, so a span below 1 throws ArgumentException
        /// and leaves the element's cell unchanged; column and row are not checked.
        /// </summary>
        public static void SetCellParameter(DependencyObject depObj, int column, int row, int columnSpan, int rowSpan)
        {
            if (columnSpan < 1)
                throw new ArgumentException($"{columnSpan} nie może być mniejsze niż 1 dla parametru {nameof(columnSpan)}", nameof(columnSpan));
            if (rowSpan < 1)
                throw new ArgumentException($"{rowSpan} nie może być mniejsze niż 1 dla parametru {nameof(rowSpan)}", nameof(rowSpan));

            SetCellParameter(depObj, column, row);
            SetColumnSpan(depObj, columnSpan);
            SetRowSpan(depObj, rowSpan);
        }

        public static void SetCellParameter(DependencyObject depObj, int column, int row)
        {
            SetColumn(depObj, column);
            SetRow(depObj, row);
        }
        /// <summary>
        /// Internal link from an element to the KTableRow that RefreshView placed it in; null for
        /// elements not yet placed.
        /// </summary>
        internal static KTableRow GetKTableRow(DependencyObject obj)
        {
            return (KTableRow)obj.GetValue(KTableRowProperty);
        }

        internal static void SetKTableRow(DependencyObject obj, KTableRow value)
        {
            obj.SetValue(KTableRowProperty, value);
        }
        #endregion
    }

}
