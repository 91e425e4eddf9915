/*
 * Attaches a handler to an element's Click event that calls DataGridCancelEditingRow on the
 * DataGrid given by the attached TargetDataGrid value. The change callback adds or removes the
 * handler via reflection as the target is set or cleared.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;

namespace DalbeBex.Controls.AttachedDependencyProperties;

public class DataGridCancelEditingWhenClick : DependencyObject
    {

        public static readonly DependencyProperty TargetDataGridProperty =
            DependencyProperty.RegisterAttached("TargetDataGrid", typeof(DataGrid), typeof(DataGridCancelEditingWhenClick), new PropertyMetadata(null, OnTargetDataGridChanged));

        public static DataGrid GetTargetDataGrid(DependencyObject obj) => (DataGrid) obj.GetValue(TargetDataGridProperty);

        public static void SetTargetDataGrid(DependencyObject obj, DataGrid value) => obj.SetValue(TargetDataGridProperty, value);
        
        /// <summary>
        /// The element's type must expose a public event named Click that accepts a
        /// RoutedEventHandler, such as a ButtonBase does. Delegates to the same static method
        /// compare equal, so the fresh delegate passed to RemoveEventHandler removes the one added
        /// earlier.
        /// </summary>
        private static void OnTargetDataGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var doType = d.GetType();
            EventInfo clickEvent = doType.GetEvent("Click");

            if (e.OldValue != null)
                clickEvent.RemoveEventHandler(d, new RoutedEventHandler(CancelEditClickHandler));

            if (e.NewValue != null)
                clickEvent.AddEventHandler(d, new RoutedEventHandler(CancelEditClickHandler));
        }
        
        /// <summary>
        /// Reads the target at click time, so changing TargetDataGrid redirects clicks without
        /// resubscribing.
        /// </summary>
        private static void CancelEditClickHandler(object sender, RoutedEventArgs e) =>
            GetTargetDataGrid((DependencyObject) sender).DataGridCancelEditingRow();
    }
