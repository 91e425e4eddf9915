/*
 * Keeps a TextBox filled with a value computed from a whole DataTable: when the DataContext is a
 * DataTable, the behavior listens to ListChanged on its DefaultView and, on each change, runs
 * ConverterForValue over the table and writes the result into the TextBox. The DataContext handler
 * owns the subscription and drops the previous view before taking the new one, so at most one view
 * is observed at a time.
 */
using Microsoft.Xaml.Behaviors;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DalbeBex.Controls.Behaviors
{
    /// <summary>
    /// Behavior, welches beim Refresh auf RowChanged-Event des DataViews den ValueConverter auf die DataTable anwendet
    /// und das Ergebnis in die Textbox schreibt. Zum Anzeige von Ergebnissen wo DataTable die Datenquelle ist.
    /// </summary>
    public class DataViewRowChangedBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty ConverterForValueProperty =
            DependencyProperty.Register(nameof(ConverterForValue), typeof(IValueConverter), typeof(DataViewRowChangedBehavior), new PropertyMetadata(null, ConverterChanged));

        /// <summary>
        /// The format string only reaches the converter as its parameter; the default gives day,
        /// month and four-digit year.
        /// </summary>
        public static readonly DependencyProperty FormatDateProperty =
            DependencyProperty.Register(nameof(FormatDate), typeof(string), typeof(DataViewRowChangedBehavior), new PropertyMetadata("dd.MM.yyyy", ConverterChanged));

        /// <summary>
        /// View currently subscribed to; null while the DataContext is not a DataTable.
        /// </summary>
        private DataView? dataView;

        /// <summary>
        /// Converter, welcher auf die DataTable angwendet wird
        /// </summary>
        public IValueConverter ConverterForValue
        {
            get => (IValueConverter)GetValue(ConverterForValueProperty);
            set => SetValue(ConverterForValueProperty, value);
        }

        /// <summary>
        /// Format, welches dem Converter als Parameter übergeben wird
        /// </summary>
        public string FormatDate
        {
            get => (string)GetValue(FormatDateProperty);
            set => SetValue(FormatDateProperty, value);
        }

        private static void ConverterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // The handler is also called once by hand with the current DataContext as new value,
            // because DataContextChanged does not fire for a context already set when the behavior
            // attaches.
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
            //Also handle the initial DataTable
            AssociatedObject_DataContextChanged(this, new DependencyPropertyChangedEventArgs(FrameworkElement.DataContextProperty, null, AssociatedObject.DataContext));
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;
        }

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (dataView != null)
            {
                dataView.ListChanged -= DvListChanged;
                dataView = null;
            }
            if (e.NewValue is DataTable dt)
            {
                dt.DefaultView.ListChanged += DvListChanged;
                dataView = dt.DefaultView;
            }
        }

        private void DvListChanged(object? sender, ListChangedEventArgs e)
        {
            var textBox = AssociatedObject;
            if (textBox != null && ConverterForValue != null)
            {
                // The converter gets the table itself, no target type, FormatDate as parameter and
                // no culture; its result replaces the whole text on each list change, such as an
                // added, removed or edited row.
                textBox.Text = ConverterForValue.Convert(dataView!.Table, null, FormatDate, null)
                    .ToString();
            }
        }
    }
}
