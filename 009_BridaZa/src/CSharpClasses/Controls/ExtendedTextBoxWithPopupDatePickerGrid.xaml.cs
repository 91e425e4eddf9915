/*
 * Presents the rows of a DataView as a column of date pickers in a grid, each with a "-" button
 * that deletes its row, plus one add button. It also joins the picked dates into the Text
 * property. Picking a date, clicking add or delete, a ListChanged event from the view, a new
 * ItemsSource or a new date bound all lead to UpdateView, which rebuilds the whole grid from the
 * view. The DateIsEdit flag keeps that rebuild from re-entering itself. Each row keeps its date in
 * the "data" column, new rows start at the current time clamped into MinDateStudy..MaxDateStudy,
 * and the row count is held between one and five.
 */
namespace CSharpClasses.Controls
{
    using CSharpClasses.Controls.Interface;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ExtendedTextBoxWithPopupDatePickerGrid.xaml
    /// </summary>
    public partial class ExtendedTextBoxWithPopupDatePickerGrid : UserControl, INotifyPropertyChanged, IExtendedTextBoxWithPopup
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata());

        public static readonly DependencyProperty DateTimeValuesProperty = DependencyProperty.Register("DateTimeValues", typeof(DateTime), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata());
        /// <summary>
        /// The change callback runs for bindings and direct SetValue calls as well as the CLR
        /// setter; it rebuilds the grid and moves the ListChanged subscription to the new view.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(System.Data.DataView), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(OnItemsSourcePropertyChanged));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(false));
        public static readonly DependencyProperty DisableShowPopupProperty = DependencyProperty.Register("DisableShowPopup", typeof(bool), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(false));

        public static readonly DependencyProperty MaxFontSizeProperty = DependencyProperty.Register("MaxFontSize", typeof(double), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(32.0));
        public static readonly DependencyProperty MinFontSizeProperty = DependencyProperty.Register("MinFontSize", typeof(double), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(1.0));
        public static readonly DependencyProperty DeltaFontSizeProperty = DependencyProperty.Register("DeltaFontSize", typeof(double), typeof(ExtendedTextBoxWithPopupDatePickerGrid), new PropertyMetadata(1.0));


        /// <summary>
        /// Lower bound on rows: UpdateView adds rows until the view reaches it, and delete buttons
        /// are disabled while the count is at or below it.
        /// </summary>
        private int _minNumberOfDate = 1;

        /// <summary>
        /// Upper bound on rows: the add button is disabled once the view holds this many.
        /// </summary>
        private int _maxNumberOfDate = 5;

        /// <summary>
        /// Guard held for the length of a rebuild, so ListChanged and SelectedDateChanged events
        /// raised while UpdateView adds rows or binds pickers return at once instead of starting a
        /// nested rebuild.
        /// </summary>
        private bool DateIsEdit = false;

        /// <summary>
        /// Pattern used to format each date in Text; it is the current culture's short date
        /// pattern, read once when the control is constructed.
        /// </summary>
        private string dateStringFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        /// <summary>
        /// Column of each ItemsSource row that holds the date; both the picker binding and
        /// CreateDateTimeRow use it.
        /// </summary>
        private string dateFieldName = "data";

        /// <summary>
        /// Null means no limit on that side: the clamp in CreateDateTimeRow is skipped and the
        /// lifted comparisons in datePicker_SelectedDateChanged yield false. The bounds also limit
        /// each picker's calendar through DisplayDateStart and DisplayDateEnd.
        /// </summary>
        private DateTime? _minDateStudy = null;
        private DateTime? _maxDateStudy = null;
        private System.Data.DataRow _parentDataRow = null;

        public ExtendedTextBoxWithPopupDatePickerGrid()
        {
            this.InitializeComponent();
        }

        private void UpdateView()
        {
            if (null == this.ItemsSource)
            {
                return;
            }

            if (this.DateIsEdit)
            {
                return;
            }

            this.DateIsEdit = true;

            // Clearing Children also removes buttonAdd, so it is added back before any row
            // controls; the pickers and delete buttons of the previous pass are discarded.
            this.grid.Children.Clear();
            this.grid.RowDefinitions.Clear();
            this.grid.Children.Add(this.buttonAdd);

            while (this.ItemsSource.Count < this._minNumberOfDate)
            {
                int countBefore = this.ItemsSource.Count;
                this.CreateDateTimeRow();
                // If CreateDateTimeRow fails, it only shows the error and the count does not grow,
                // so the loop stops instead of spinning.
                if (this.ItemsSource.Count <= countBefore)
                {
                    break;
                }
            }

            try
            {
                // Example: two rows whose pickers show A and B give "A, B"; a row whose picker has
                // no date adds nothing and no extra separator.
                string values = "";

                foreach (DataRowView rowView in this.ItemsSource)
                {
                    string itemvalue = this.CreateRowView(rowView);

                    if (itemvalue.Length > 0)
                    {
                        if (values.Length > 0)
                        {
                            values += ", ";
                        }
                        values += itemvalue;
                    }
                }
                this.Text = values;
            }
            catch (Exception exc)
            {
                // On an error the guard is released and the add button keeps its previous row and
                // enabled state.
                Console.WriteLine("Błąd!!! " + exc.Message);

                this.DateIsEdit = false;

                return;
            }

            // Moves the add button into the last row built; with no rows it keeps whatever row it
            // had.
            if (this.grid.RowDefinitions.Count > 0)
            {
                Grid.SetRow(this.buttonAdd, this.grid.RowDefinitions.Count - 1);
            }

            this.buttonAdd.IsEnabled = this.ItemsSource.Count < this._maxNumberOfDate;

            this.DateIsEdit = false;
        }

        /// <summary>
        /// Appends one grid row for rowView: a delete button in column 1 and a date picker in
        /// column 0, both carrying rowView as DataContext so their handlers know which row to act
        /// on. The row index used is RowDefinitions.Count before the new definition is added, so
        /// the definition must be added last. Returns the formatted date, or an empty string when
        /// the row has none.
        /// </summary>
        private string CreateRowView(DataRowView rowView)
        {
            RowDefinition rowDef = new RowDefinition() { Height = new GridLength(28) };

            Button btnDel = new Button()
            {
                Width = this.buttonAdd.Width,
                Height = this.buttonAdd.Height,
                Style = this.buttonAdd.Style,
                Content = "-",
                DataContext = rowView,
                Margin = this.buttonAdd.Margin
            };
            btnDel.Click += this.buttonDelete_Click;
            // With only the minimum number of rows left, deleting is blocked.
            if (this.ItemsSource.Count <= this._minNumberOfDate) btnDel.IsEnabled = false;
            this.grid.Children.Add(btnDel);
            Grid.SetRow(btnDel, this.grid.RowDefinitions.Count);
            Grid.SetColumn(btnDel, 1);

            System.Windows.Controls.DatePicker datePicker = new DatePicker()
            {
                BorderBrush = Brushes.Black,
                DisplayDateStart = this._minDateStudy,
                DisplayDateEnd = this._maxDateStudy,
                BorderThickness = new Thickness(1, 1, 1, 1),
                Height = 24,
                DataContext = rowView
            };
            // The binding path is resolved against the DataContext set above, and SelectedDate is
            // read right after to build the text.
            datePicker.SetBinding(DatePicker.SelectedDateProperty, new System.Windows.Data.Binding(this.dateFieldName));
            // The handler is attached after the binding, so loading the row's value does not
            // trigger it.
            datePicker.SelectedDateChanged += this.datePicker_SelectedDateChanged;
            string datestr = "";

            if (datePicker.SelectedDate.HasValue)
            {
                datestr = datePicker.SelectedDate.Value.ToString(this.dateStringFormat);
            }

            this.grid.Children.Add(datePicker);
            Grid.SetRow(datePicker, this.grid.RowDefinitions.Count);
            Grid.SetColumn(datePicker, 0);

            this.grid.RowDefinitions.Add(rowDef);

            return datestr;
        }

        /// <summary>
        /// Adds a row through AddNew with the current time, clamped. Example: if MinDateStudy is
        /// later than now, the row gets MinDateStudy; if MaxDateStudy is earlier, it gets
        /// MaxDateStudy. EndEdit commits the row, which raises ListChanged on the view. Any
        /// exception is shown in a message box.
        /// </summary>
        private void CreateDateTimeRow()
        {
            try
            {
                System.Data.DataRowView rowView = this.ItemsSource.AddNew();
                DateTime dt = DateTime.Now;

                if (_minDateStudy != null)
                {
                    if (dt < _minDateStudy)
                    {
                        dt = _minDateStudy.Value;
                    }
                }

                if (_maxDateStudy != null)
                {
                    if (dt > _maxDateStudy)
                    {
                        dt = _maxDateStudy.Value;
                    }
                }

                rowView[this.dateFieldName] = dt;
                rowView.EndEdit();
            }
            catch (System.Exception exc)
            {
                System.Windows.MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Clearing a picker deletes its row. A date outside the bounds shows a warning with the
        /// range as yyyy-MM-dd and resets the picker to null, which raises this handler again and
        /// so also deletes the row.
        /// </summary>
        private void datePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)sender;

            if (datePicker.SelectedDate == null)
            {
                ((DataRowView)datePicker.DataContext).Delete();
            }
            else if ((datePicker.SelectedDate < _minDateStudy) || (datePicker.SelectedDate > _maxDateStudy))
            {
                System.Windows.MessageBox.Show("Wprowadzona data musi być z przedziału od " + string.Format("{0:yyyy-MM-dd}", _minDateStudy) + " do " + string.Format("{0:yyyy-MM-dd}", _maxDateStudy) + ".", "Badanie", MessageBoxButton.OK, MessageBoxImage.Warning);
                datePicker.SelectedDate = null;
            }
            this.UpdateView();
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            this.CreateDateTimeRow();
            this.UpdateView();
        }

        /// <summary>
        /// The delete button's DataContext is the row it was built for in CreateRowView.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            ((DataRowView)((Button)sender).DataContext).Delete();
            this.UpdateView();
        }

        private void newValue_ListChanged(object sender, ListChangedEventArgs e)
        {
            this.UpdateView();
        }

        /// <summary>
        /// Rebuilds first, then moves the ListChanged subscription from the old view to the new
        /// one, so later changes to the new view redraw the grid.
        /// </summary>
        private void OnItemsSourceChanged(DataView oldValue, DataView newValue)
        {
            this.UpdateView();

            if (null != oldValue)
            {
                oldValue.ListChanged -= this.newValue_ListChanged;
            }

            if (null != newValue)
            {
                newValue.ListChanged += this.newValue_ListChanged;
            }
        }

        /// <summary>
        /// Typed object over a property registered as DateTime; SetValue rejects a value of any
        /// other type with an ArgumentException.
        /// </summary>
        public object DateTimeValues
        {
            get
            {
                return this.GetValue(DateTimeValuesProperty);
            }
            set
            {
                if (object.Equals(this.DateTimeValues, value))
                {
                    return;
                }
                this.SetValue(DateTimeValuesProperty, value);
                this.OnPropertyChanged("DateTimeValues");
            }
        }

        public DataView ItemsSource
        {
            get
            {
                return (DataView)this.GetValue(ItemsSourceProperty);
            }
            set
            {
                if (object.Equals(this.ItemsSource, value))
                {
                    return;
                }
                this.SetValue(ItemsSourceProperty, value);
                // SetValue above already triggers OnItemsSourcePropertyChanged, which rebuilds;
                // this call makes a second rebuild when the CLR setter is used.
                this.UpdateView();
                this.OnPropertyChanged("ItemsSource");
            }
        }

        /// <summary>
        /// ParentDataRow
        /// </summary>
        /// <param name="dRow">Row</param>
        public void ParentDataRow(System.Data.DataRow dRow)
        {
            // Links each row currently in ItemsSource to dRow; rows added afterwards are not
            // linked here. ItemsSource must be set, or the loop throws.
            this._parentDataRow = dRow;

            foreach (System.Data.DataRowView rowView in this.ItemsSource)
            {
                rowView.Row.SetParentRow(this._parentDataRow);
            }
        }

        /// <summary>
        /// Gets or sets MinDateStudy
        /// </summary>
        public DateTime? MinDateStudy
        {
            get
            {
                return _minDateStudy;
            }
            set
            {
                if (_minDateStudy == value)
                {
                    return;
                }

                _minDateStudy = value;
                this.OnPropertyChanged("MinDateStudy");
                // Rebuilding gives the new pickers the new calendar bound; dates already stored
                // are not clamped.
                this.UpdateView();
            }
        }

        /// <summary>
        /// Gets or sets MaxDateStudy
        /// </summary>
        public DateTime? MaxDateStudy
        {
            get
            {
                return _maxDateStudy;
            }
            set
            {
                if (_maxDateStudy == value)
                {
                    return;
                }

                _maxDateStudy = value;
                this.OnPropertyChanged("MaxDateStudy");
                this.UpdateView();
            }
        }

        /// <summary>
        /// UpdateView writes the comma-joined dates here.
        /// </summary>
        public string Text
        {
            get
            {
                return (string)this.GetValue(TextProperty);
            }
            set
            {
                if (string.Equals(this.Text, value, StringComparison.Ordinal))
                {
                    return;
                }

                string currentText = (string)this.GetValue(TextProperty);

                if (value != currentText)
                {
                    this.SetValue(TextProperty, value);
                    this.OnPropertyChanged("Text");
                }
            }
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ExtendedTextBoxWithPopupDatePickerGrid dateRange = sender as ExtendedTextBoxWithPopupDatePickerGrid;
            if (null != dateRange)
            {
                dateRange.OnItemsSourceChanged((DataView)e.OldValue, (DataView)e.NewValue);
            }
        }

        /// <summary>
        /// Gets or sets IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return (bool)this.GetValue(IsReadOnlyProperty);
            }

            set
            {
                if (this.IsReadOnly == value)
                {
                    return;
                }

                this.SetValue(IsReadOnlyProperty, value);
                this.OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether DisableShowPopup
        /// </summary>
        public bool DisableShowPopup
        {
            get
            {
                return (bool)this.GetValue(DisableShowPopupProperty);
            }

            set
            {
                if (this.DisableShowPopup == value)
                {
                    return;
                }


                this.SetValue(DisableShowPopupProperty, value);
                this.OnPropertyChanged("DisableShowPopup");
            }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.FontSizeConverter))]
        public double MaxFontSize
        {
            get
            {
                return (double)this.GetValue(MaxFontSizeProperty);
            }

            set
            {
                if (this.MaxFontSize == value)
                {
                    return;
                }


                this.SetValue(MaxFontSizeProperty, value);
                this.OnPropertyChanged("MaxFontSize");
            }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.FontSizeConverter))]
        public double MinFontSize
        {
            get
            {
                return (double)this.GetValue(MinFontSizeProperty);
            }

            set
            {
                if (this.MinFontSize == value)
                {
                    return;
                }


                this.SetValue(MinFontSizeProperty, value);
                this.OnPropertyChanged("MinFontSize");
            }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.FontSizeConverter))]
        public double DeltaFontSize
        {
            get
            {
                return (double)this.GetValue(DeltaFontSizeProperty);
            }

            set
            {
                if (this.DeltaFontSize == value)
                {
                    return;
                }

                this.SetValue(DeltaFontSizeProperty, value);
                this.OnPropertyChanged("DeltaFontSize");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns the text field declared in the XAML.
        /// </summary>
        public TextBox ToTextBox()
        {
            return this.textField;
        }
    }
}
