/*
 * Edits a list of dates held in a DataView: each row of ItemsSource gets a DatePicker bound to its
 * "data" column and a "-" button, with one "+" button beside the last row. UpdateView rebuilds the
 * whole grid from ItemsSource and writes the dates, joined by ", ", into Text. It runs when
 * ItemsSource, MinDateStudy or MaxDateStudy change, when the view raises ListChanged, on load and
 * unload, and after each picker or button action. UpdateView tops the list up to one row, and the
 * buttons stop adding past five rows or deleting the last one. The DateIsEdit flag stops nested
 * rebuilds caused by ListChanged during a rebuild.
 */
namespace DalbeBex.Controls
{
    using DalbeBex.Diagnostic;

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;
    using DalbeBex.Controls.Interface;

    /// <summary>
    /// Interaction logic for ExtendedTextBoxWithPopupDatePickerGrid.xaml
    /// </summary>
    public partial class ExtendedTextBoxWithPopupDatePickerGrid : UserControl, INotifyPropertyChanged, IExtendedTextBoxWithPopup
    {
        /// <summary>
        /// Changing either bound rebuilds the grid through OnDateMinMaxChanged, so the pickers get
        /// the new DisplayDateStart and DisplayDateEnd.
        /// </summary>
        public static readonly DependencyProperty MinDateStudyProperty = DependencyProperty.Register(nameof(MinDateStudy), typeof(DateTime?), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(default, OnDateMinMaxChanged));
        public static readonly DependencyProperty MaxDateStudyProperty = DependencyProperty.Register(nameof(MaxDateStudy), typeof(DateTime?), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(default, OnDateMinMaxChanged));

        /// <summary>
        /// UpdateView adds rows until there are at least _minNumberOfDate, "-" buttons are disabled
        /// at or below it, and "+" is disabled once the count reaches _maxNumberOfDate.
        /// </summary>
        private int _minNumberOfDate = 1;
        private int _maxNumberOfDate = 5;

        /// <summary>
        /// Read from the current culture when the control is created; used for the dates in Text
        /// and for the bounds in the range warning.
        /// </summary>
        private string dateStringFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        /// <summary>
        /// Width and height of each button and height of each picker; grid rows are buttonSize + 5,
        /// so 35 here.
        /// </summary>
        private int buttonSize = 30;
        private int buttonFontSize = 16;

        /// <summary>
        /// While true, UpdateView returns at once, so the ListChanged raised by adding a row during
        /// a rebuild does not start a nested rebuild.
        /// </summary>
        private bool DateIsEdit = false;

        /// <summary>
        /// Column each picker binds to and each new row is filled in; if ItemsSource lacks it,
        /// CreateDateTimeRow throws and reports the error.
        /// </summary>
        private string dateFieldName = @"data";

        public object DateTimeValues
        {
            get => GetValue(DateTimeValuesProperty);
            set
            {
                if (Equals(DateTimeValues, value))
                    return;

                SetValue(DateTimeValuesProperty, value);
                OnPropertyChanged(nameof(DateTimeValues));
            }
        }

        /// <summary>
        /// The setter rebuilds and calls OnItemsSourceChanged to move the ListChanged handler;
        /// SetValue also runs OnItemsSourcePropertyChanged, which covers values set by bindings
        /// that skip this setter.
        /// </summary>
        public System.Data.DataView ItemsSource
        {
            get => (System.Data.DataView)GetValue(ItemsSourceProperty);
            set
            {
                if (Equals(ItemsSource, value))
                    return;

                var oldValue = ItemsSource;

                SetValue(ItemsSourceProperty, value);
                UpdateView();

                var newValue = ItemsSource;

                OnItemsSourceChanged(oldValue, newValue);

                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        private System.Data.DataRow _parentDataRow = null;

        /// <summary>
        /// Stores dRow and makes it the parent of every row currently in ItemsSource through
        /// DataRow.SetParentRow.
        /// </summary>
        public void ParentDataRow(System.Data.DataRow dRow)
        {
            _parentDataRow = dRow;

            foreach( DataRowView i in ItemsSource)
            {
                i.Row.SetParentRow(_parentDataRow);
            }

        }

        public DateTime? MinDateStudy
        {
            get => (DateTime?)GetValue(MinDateStudyProperty);
            set
            {
                if (Equals(MinDateStudy, value))
                    return;

                SetValue(MinDateStudyProperty, value);
                OnPropertyChanged(nameof(MinDateStudy));
            }
        }

        public DateTime? MaxDateStudy
        {
            get => (DateTime?)GetValue(MaxDateStudyProperty);
            set
            {
                if (Equals(MaxDateStudy, value))
                    return;

                SetValue(MaxDateStudyProperty, value);
                OnPropertyChanged(nameof(MaxDateStudy));
            }
        }

        private static void OnDateMinMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ExtendedTextBoxWithPopupDatePickerGrid)?.UpdateView();
        }

        public static readonly
            DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(ExtendedTextBoxWithPopupDatePickerGrid),
            new PropertyMetadata());

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                if (string.Equals(Text, value, StringComparison.Ordinal))
                    return;

                if (value != (string)GetValue(TextProperty))
                {
                    SetValue(TextProperty, value);
                    OnPropertyChanged(nameof(Text));
                }
            }
        }

        public static readonly DependencyProperty DateTimeValuesProperty = DependencyProperty.Register(nameof(DateTimeValues), typeof(DateTime), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata());

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(System.Data.DataView), typeof(ExtendedTextBoxWithPopupDatePickerGrid),
            new PropertyMetadata(OnItemsSourcePropertyChanged));

        /// <summary>
        /// Runs on every change of ItemsSourceProperty, including ones made by bindings, and
        /// forwards both views to OnItemsSourceChanged.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ExtendedTextBoxWithPopupDatePickerGrid p = sender as ExtendedTextBoxWithPopupDatePickerGrid;

            if (p != null)
            {
                p.OnItemsSourceChanged((System.Data.DataView)e.OldValue, (System.Data.DataView)e.NewValue);
            }
        }

        /// <summary>
        /// A null new view detaches the ListChanged handler, so changes to the view while unloaded
        /// do not rebuild the control.
        /// </summary>
        private void _this_Unloaded(object sender, RoutedEventArgs e)
        {
            OnItemsSourceChanged(ItemsSource, null);
        }

        /// <summary>
        /// Passing the same view as old and new removes and re-adds the ListChanged handler,
        /// reconnecting what Unloaded detached.
        /// </summary>
        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            OnItemsSourceChanged(ItemsSource, ItemsSource);
        }

        public static readonly
            DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(ExtendedTextBoxWithPopupDatePickerGrid),
            new PropertyMetadata(false));

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set
            {
                if (IsReadOnly == value)
                    return;

                SetValue(IsReadOnlyProperty, value);
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        public static readonly
            DependencyProperty DisableShowPopupProperty = DependencyProperty.Register(
            nameof(DisableShowPopup), typeof(bool), typeof(ExtendedTextBoxWithPopupDatePickerGrid),
            new PropertyMetadata(false));

        public bool DisableShowPopup
        {
            get => (bool)GetValue(DisableShowPopupProperty);
            set
            {
                if (DisableShowPopup == value)
                    return;

                SetValue(DisableShowPopupProperty, value);
                OnPropertyChanged(nameof(DisableShowPopup));
            }
        }

        public static readonly
             DependencyProperty MaxFontSizeProperty = DependencyProperty.Register(
             nameof(MaxFontSize), typeof(double), typeof(ExtendedTextBoxWithPopupDatePickerGrid),
             new PropertyMetadata(32.0));

        /// <summary>
        /// FontSizeConverter lets markup give the size as a string with a unit such as pt,
        /// converted to device-independent pixels.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double MaxFontSize
        {
            get => (double)GetValue(MaxFontSizeProperty);
            set
            {
                if (MaxFontSize == value)
                    return;

                SetValue(MaxFontSizeProperty, value);
                OnPropertyChanged(nameof(MaxFontSize));
            }
        }

        public static readonly
             DependencyProperty MinFontSizeProperty = DependencyProperty.Register(
             nameof(MinFontSize), typeof(double), typeof(ExtendedTextBoxWithPopupDatePickerGrid),
             new PropertyMetadata(1.0));

        [TypeConverter(typeof(FontSizeConverter))]
        public double MinFontSize
        {
            get => (double)GetValue(MinFontSizeProperty);
            set
            {
                if (MinFontSize == value)
                    return;

                SetValue(MinFontSizeProperty, value);
                OnPropertyChanged(nameof(MinFontSize));
            }
        }

        public static readonly
            DependencyProperty DeltaFontSizeProperty = DependencyProperty.Register(
            nameof(DeltaFontSize), typeof(double), typeof(ExtendedTextBoxWithPopupDatePickerGrid),
            new PropertyMetadata(1.0));

        [TypeConverter(typeof(FontSizeConverter))]
        public double DeltaFontSize
        {
            get => (double)GetValue(DeltaFontSizeProperty);
            set
            {
                if (DeltaFontSize == value)
                    return;

                SetValue(DeltaFontSizeProperty, value);
                OnPropertyChanged(nameof(DeltaFontSize));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ExtendedTextBoxWithPopupDatePickerGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the grid, tops ItemsSource up to _minNumberOfDate rows, adds a picker and "-"
        /// button per row while collecting their dates, sets Text, then places the "+" button.
        /// </summary>
        private void UpdateView()
        {

            if (ItemsSource == null || DateIsEdit == true)
                return;

            DateIsEdit = true;

            // clear controls
            this.grid.Children.Clear();
            // Row definitions are cleared too, because CreateRowView places each row at the
            // current RowDefinitions.Count.
            this.grid.RowDefinitions.Clear();

            // add dates if to few
            while (ItemsSource.Count < _minNumberOfDate)
            {
                // If CreateDateTimeRow failed and the count did not grow, the loop stops instead
                // of retrying forever.
                int countBefore = ItemsSource.Count;
                CreateDateTimeRow();
                if (ItemsSource.Count <= countBefore)
                    break;
            }

            Button newValue;

            try
            {
                string view = "";
                foreach (DataRowView rowView in this.ItemsSource)
                {
                    string item = CreateRowView(rowView);

                    // Rows without a date yield an empty string and are skipped, so dates A, none
                    // and B give "A, B".
                    if (item.Length > 0)
                    {
                        if (view.Length > 0)
                            view += ", ";

                        view += item;
                    }
                }

                this.Text = view; // update text in TextBox
            }
            catch (Exception ex)
            {
                // The guard is reset so later calls can rebuild; no "+" button is added after a
                // failure.
                LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
                DateIsEdit = false;
                return;
            }

            newValue = CreateButton("+");
            newValue.Click += buttonAdd_Click;
            Grid.SetColumn(newValue, 2);

            // With no rows the "+" button stays in grid row 0.
            if (this.grid.RowDefinitions.Count > 0)
                Grid.SetRow(newValue, this.grid.RowDefinitions.Count - 1);

            // With a limit of 5, four rows leave it enabled and a fifth disables it.
            newValue.IsEnabled = ItemsSource.Count < _maxNumberOfDate;

            DateIsEdit = false;
        }

        /// <summary>
        /// The button is added to the grid here; callers only set its row, column and handler.
        /// </summary>
        private Button CreateButton(object? content)
        {
            Button newButton = new Button();

            newButton.Width = buttonSize;
            newButton.Height = buttonSize;

            newButton.FontSize = buttonFontSize;

            newButton.Content = content;

            newButton.Margin = new Thickness(2.5);

            this.grid.Children.Add(newButton);

            return newButton;
        }

        /// <summary>
        /// Adds one grid row for rowView, a DatePicker in column 0 and a "-" button in column 1,
        /// both with rowView as DataContext, and returns the row's date in dateStringFormat or an
        /// empty string.
        /// </summary>
        private string CreateRowView(System.Data.DataRowView rowView)
        {
            RowDefinition rd = new RowDefinition()
            {
                Height = new GridLength(buttonSize + 5)
            };



            string result = "";

            Button deleteButton = CreateButton("-");
            deleteButton.DataContext = rowView;
            deleteButton.Click += buttonDelete_Click;

            // With a minimum of 1, a single remaining row cannot be deleted through its button.
            if (ItemsSource.Count <= _minNumberOfDate)
            {
                deleteButton.IsEnabled = false;
            }

            // The row index is the count before rd is added; for the third row the count is 2, so
            // both controls go to row 2.
            Grid.SetRow(deleteButton, this.grid.RowDefinitions.Count);
            Grid.SetColumn(deleteButton, 1);


            DatePicker newDatePicker = new DatePicker()
            {
                BorderBrush = Brushes.Black,

                DisplayDateStart = this.MinDateStudy,
                DisplayDateEnd = this.MaxDateStudy,

                BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0),

                FontSize = buttonFontSize,
            };

            newDatePicker.Height = buttonSize;
            newDatePicker.DataContext = rowView;

            newDatePicker.SetBinding(DatePicker.SelectedDateProperty, new Binding(dateFieldName));

            newDatePicker.SelectedDateChanged += datePicker_SelectedDateChanged;

            if (newDatePicker.SelectedDate != null)
                result = newDatePicker.SelectedDate.Value.ToString(dateStringFormat);


            this.grid.Children.Add(newDatePicker);

            Grid.SetRow(newDatePicker, this.grid.RowDefinitions.Count);
            Grid.SetColumn(newDatePicker, 0);

            this.grid.RowDefinitions.Add(rd);

            return result;
        }

        /// <summary>
        /// Appends a row dated with the current UTC time clamped to the bounds and commits it with
        /// EndEdit.
        /// </summary>
        private void CreateDateTimeRow()
        {
            try
            {
                DataRowView v = ItemsSource.AddNew();

                DateTime n = DateTime.UtcNow;
                // Before MinDateStudy gives MinDateStudy, after MaxDateStudy gives MaxDateStudy;
                // the max check runs last, so with Min later than Max the row gets Max.
                if (MinDateStudy != null && n < MinDateStudy)
                    n = (DateTime)MinDateStudy;

                if (MaxDateStudy != null && n > MaxDateStudy)
                    n = (DateTime)MaxDateStudy;

                v[dateFieldName] = n;
                v.EndEdit();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown in a message box, and the method returns without
                // rethrowing.
                LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
                MessageBox.Show(ex.Message);
                return;
            }

        }

        /// <summary>
        /// A cleared date deletes its row, a date outside the bounds shows a warning and clears the
        /// picker, and the grid is rebuilt either way.
        /// </summary>
        private void datePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePicker newValue = (DatePicker)sender;
            if (newValue.SelectedDate == null)
            {
                // user clears the date
                ((System.Data.DataRowView)newValue.DataContext).Delete();
            }
            else if ((newValue.SelectedDate < MinDateStudy) || (newValue.SelectedDate > MaxDateStudy))
            {
                // A null bound makes its comparison false, so only a set bound is enforced.
                MessageBox.Show($"Wprowadzona data musi być z przedziału od {MinDateStudy?.ToString(dateStringFormat)} do {MaxDateStudy?.ToString(dateStringFormat)}.", "Badanie", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Clearing the picker raises SelectedDateChanged again, and that nested call takes
                // the null branch and deletes the row.
                newValue.SelectedDate = null;
            }

            UpdateView();
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            CreateDateTimeRow();
            UpdateView();
        }

        /// <summary>
        /// The Delete also raises ListChanged, which may rebuild before the explicit UpdateView
        /// call.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            grid.Children.Clear();
            ((System.Data.DataRowView)((Button)sender).DataContext).Delete();

            UpdateView();
        }

        private void newValue_ListChanged(object sender, ListChangedEventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Rebuilds first, then moves the ListChanged subscription from oldValue to newValue.
        /// </summary>
        private void OnItemsSourceChanged(DataView oldValue, DataView newValue)
        {
            UpdateView();

            if (oldValue != null)
                oldValue.ListChanged -= newValue_ListChanged;

            if (newValue != null)
                newValue.ListChanged += newValue_ListChanged;
        }

        /// <summary>
        /// Returns the textField text box from the control's markup.
        /// </summary>
        public TextBox ToTextBox()
        {
            return textField;
        }
    }
}
