/*
 * Edits a list of date rows held in a DataView. AddCommand appends a row stamped with today's date
 * and DeleteCommand deletes a row; their can-execute checks require more than one row to delete
 * and fewer than MaxItems rows to add. When IsOpenPopup turns false, the rows are tidied: empty
 * dates and same-day duplicates are deleted, and a today row is re-added if none remain. Whenever
 * ItemsSource is replaced or its rows change, CurrentDisplayData is recomputed by passing the
 * whole view through Converter. ColumnDateName names the column that adding, tidying and the
 * re-added row all read and write.
 */
using DalbeBex.Controls.Converters;
using DalbeBex.Diagnostic;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DalbeBex.Controls
{
    public class KItemsControlWithButtonAction : Control
    {
        static KItemsControlWithButtonAction()
        {
            // Points the default style key at this type, so WPF takes the control's template from
            // the theme style keyed by KItemsControlWithButtonAction instead of the base Control
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KItemsControlWithButtonAction), new FrameworkPropertyMetadata(typeof(KItemsControlWithButtonAction)));
        }
        /// <summary>
        /// Created once in the constructor; its can-execute state is re-evaluated only when
        /// RaiseCanExecuteChanged is called here, after add, delete, a MaxItems change or the popup
        /// closing.
        /// </summary>
        public DelegateCommand AddCommand { get; }
        public DelegateCommand<DataRowView> DeleteCommand { get; }
        public int MaxItems { get { return (int)GetValue(MaxItemsProperty); } set { SetValue(MaxItemsProperty, value); } }
        /// <summary>
        /// Default 5; the change callback re-evaluates AddCommand so the add button follows the new
        /// limit at once.
        /// </summary>
        public static readonly DependencyProperty MaxItemsProperty = DependencyProperty.Register("MaxItems", typeof(int), typeof(KItemsControlWithButtonAction), new PropertyMetadata(5, MaxItemsChangedCallback));
        public DataView ItemsSource { get { return (DataView)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        /// <summary>
        /// The default view wraps a table with no columns, so ColumnDateName is not found in it and
        /// AddExecute only logs. The change callback moves the ListChanged subscription to the new
        /// view and recomputes CurrentDisplayData.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(DataView), typeof(KItemsControlWithButtonAction), new PropertyMetadata(new DataView(new DataTable("tabela_nieopisana_do_dat")), ChangeCollectionCallback));
        public string FormatDate { get { return (string)GetValue(FormatDateProperty); } set { SetValue(FormatDateProperty, value); } }
        public static readonly DependencyProperty FormatDateProperty = DependencyProperty.Register("FormatDate", typeof(string), typeof(KItemsControlWithButtonAction), new PropertyMetadata("dd.MM.yyyy"));
        public bool IsOpenPopup { get { return (bool)GetValue(IsOpenPopupProperty); } set { SetValue(IsOpenPopupProperty, value); } }
        /// <summary>
        /// The callback does work only when the value turns false; see IsOpenChangedCallback.
        /// </summary>
        public static readonly DependencyProperty IsOpenPopupProperty = DependencyProperty.Register("IsOpenPopup", typeof(bool), typeof(KItemsControlWithButtonAction), new PropertyMetadata(false, IsOpenChangedCallback));
        public DataTemplate PopupItemDataTemplate { get { return (DataTemplate)GetValue(PopupItemDataTemplateProperty); } set { SetValue(PopupItemDataTemplateProperty, value); } }
        public static readonly DependencyProperty PopupItemDataTemplateProperty = DependencyProperty.Register("PopupItemDataTemplate", typeof(DataTemplate), typeof(KItemsControlWithButtonAction), new PropertyMetadata());
        public DataTemplate ItemDataTemplate { get { return (DataTemplate)GetValue(ItemDataTemplateProperty); } set { SetValue(ItemDataTemplateProperty, value); } }
        public static readonly DependencyProperty ItemDataTemplateProperty = DependencyProperty.Register("ItemDataTemplate", typeof(DataTemplate), typeof(KItemsControlWithButtonAction), new PropertyMetadata());
        public string ColumnDateName { get { return (string)GetValue(ColumnDateNameProperty); } set { SetValue(ColumnDateNameProperty, value); } }
        /// <summary>
        /// Column holding each row's date; defaults to "data" and must exist in the bound table for
        /// AddExecute to set a date.
        /// </summary>
        public static readonly DependencyProperty ColumnDateNameProperty = DependencyProperty.Register("ColumnDateName", typeof(string), typeof(KItemsControlWithButtonAction), new PropertyMetadata("data"));
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(KItemsControlWithButtonAction), new PropertyMetadata(false));
        public IValueConverter Converter { get { return (IValueConverter)GetValue(ConverterProperty); } set { SetValue(ConverterProperty, value); } }
        /// <summary>
        /// Turns the whole DataView into CurrentDisplayData; when this is null, ChangedList leaves
        /// CurrentDisplayData as it was.
        /// </summary>
        public static readonly DependencyProperty ConverterProperty = DependencyProperty.Register("Converter", typeof(IValueConverter), typeof(KItemsControlWithButtonAction), new PropertyMetadata(new KItemsControlDisplayTextBlockConverter()));

        public object CurrentDisplayData
        {
            get { return GetValue(CurrentDisplayDataProperty); }
            protected set { SetValue(CurrentDisplayDataPropertyKey, value); }
        }
        /// <summary>
        /// Read-only to callers: only code in this class or a subclass can set it through the key,
        /// and ChangedList is what does so.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentDisplayDataPropertyKey = DependencyProperty.RegisterReadOnly("CurrentDisplayData", typeof(object), typeof(KItemsControlWithButtonAction), new FrameworkPropertyMetadata(null));
        private static readonly DependencyProperty CurrentDisplayDataProperty = CurrentDisplayDataPropertyKey.DependencyProperty;

        #region Constructors and virtual private Methods
        public KItemsControlWithButtonAction()
        {
            // AddCommand is enabled while Count < MaxItems, e.g. 4 rows with the default 5 allow
            // one more and 5 rows allow none; a null ItemsSource makes the lifted comparison false
            // and disables it.
            AddCommand = new DelegateCommand(AddExecute, CanAddExecute);
            DeleteCommand = new DelegateCommand<DataRowView>(DeleteExecute, CanDeleteExecute);
        }

        /// <summary>
        /// Usuna dany element z kolekcji
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteExecute(object obj)
        {
            // Anything that is not a DataRowView is ignored.
            if (obj is DataRowView dataRowView)
            {
                //Gdy jest opcja commitowania dataTable
                if (dataRowView.Row.RowState == DataRowState.Deleted || dataRowView.Row.RowState == DataRowState.Detached)
                    return;

                // Marks the row deleted; both commands are then re-evaluated because the row count
                // has changed.
                dataRowView.Delete();
                AddCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Warunek uprawnienia usunięcia
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanDeleteExecute(DataRowView arg)
        {
            // The last remaining row cannot be deleted through the command. Example: Count 2 gives
            // true, Count 1 gives false, and a null ItemsSource makes the lifted comparison false.
            if (ItemsSource?.Count > 1)
                return true;
            return false;
        }

        /// <summary>
        /// Warunek uprawnienia dodania
        /// </summary>
        /// <returns></returns>
        private bool CanAddExecute() => (ItemsSource?.Count < MaxItems) ? true : false;
        /// <summary>
        /// Obsługa dodania elementu do kolekcji
        /// </summary>
        public void AddExecute()
        {
            // AddNew starts a new row in edit mode; EndEdit below commits it to the table.
            DataRowView dataRowView = ItemsSource.AddNew();

            if (dataRowView.Row.Table.Columns.Contains(ColumnDateName))
            {
                // Today's date at midnight, the same value the popup-close tidy-up uses when it
                // re-adds a row.
                dataRowView.Row[ColumnDateName] = DateTime.Now.Date;
                AddCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
                dataRowView.EndEdit();
            }
            else
                LogFile.WriteAndReport(TraceEventType.Error, 0, $"Nie można ustawić daty, ponieważ tabela ({dataRowView.Row.Table.TableName}) nie zawiera kolumny o nazwie {ColumnDateName}");
        }
        #region DependencyPropertyChanged 
        /// <summary>
        /// Obsługa zmiany właściwości
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void MaxItemsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only AddCommand depends on MaxItems, so DeleteCommand is not re-evaluated here.
            if (d is KItemsControlWithButtonAction control)
                control.AddCommand?.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Obsługa zmiany właściwości
        /// </summary>
        /// <param name="d">Właściwośc źródła zależności, właściwość której wartość uległa zmianie.</param>
        /// <param name="e"></param>
        private static void ChangeCollectionCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is KItemsControlWithButtonAction KItemsControlWithContentButtonStatic)
            {
                // The subscription is moved first so later row changes on the new view keep
                // CurrentDisplayData current; ChangedList is then called directly so the new view
                // is reflected straight away.
                KItemsControlWithContentButtonStatic.ChangeCollectionCallback2(KItemsControlWithContentButtonStatic, e);
                KItemsControlWithContentButtonStatic.ChangedList(KItemsControlWithContentButtonStatic.ItemsSource, null);
            }
        }
        /// <summary>
        /// Obsługa zmiany właściwości
        /// </summary>
        /// <param name="d">Właściwośc źródła zależności, właściwość której wartośc uległa zmianie.</param>
        /// <param name="e"></param>
        private void ChangeCollectionCallback2(KItemsControlWithButtonAction d, DependencyPropertyChangedEventArgs e)
        {
            // Unhooking the old view stops its row changes from updating this control after it has
            // been replaced.
            if (e.OldValue is DataView oldDefaultView)
                oldDefaultView.ListChanged -= ChangedList;
            if (e.NewValue is DataView newDefaultView)
                newDefaultView.ListChanged += ChangedList;
        }
        private void ChangedList(object sender, ListChangedEventArgs e)
        {
            // Passes the whole view as the value and its runtime type as targetType, falling back
            // to DataView when ItemsSource is null.
            if (Converter != null)
                CurrentDisplayData = Converter.Convert(ItemsSource, ItemsSource?.GetType() ?? typeof(DataView), null, CultureInfo.DefaultThreadCurrentCulture);
        }
        /// <summary>
        /// Obsługa zmiany właściwości
        /// </summary>
        /// <param name="d">Właściwośc źródła zależności, właściwość której wartośc uległa zmianie.</param>
        /// <param name="e"></param>
        private static void IsOpenChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Calendar days already kept during this pass; starts empty on every call.
            List<DateTime> ListaUniks = new List<DateTime>();
            if (d is KItemsControlWithButtonAction KItemsControlWithContentButtonStatic)
            {
                // Only closing (new value false) tidies; opening changes nothing.
                if (e.NewValue is bool newValue && !newValue)
                {
                    // Walks from the last row back to the first so a deletion, which can drop a
                    // row from the view, does not shift the indexes still to be visited; it also
                    // means the later of two same-day rows is the one kept.
                    for (int i = KItemsControlWithContentButtonStatic.ItemsSource.Count - 1; i >= 0; i--)
                    {
                        var row = KItemsControlWithContentButtonStatic.ItemsSource[i];
                        // Rows already deleted or detached are skipped rather than deleted again.
                        if (row == null || row.Row.RowState == DataRowState.Deleted || row.Row.RowState == DataRowState.Detached)
                            continue;

                        // A row with no date is removed outright.
                        if (row[KItemsControlWithContentButtonStatic.ColumnDateName] == null || row[KItemsControlWithContentButtonStatic.ColumnDateName] == DBNull.Value)
                        {
                            row.Delete();
                            continue;
                        }
                        object oDate = row[KItemsControlWithContentButtonStatic.ColumnDateName];
                        // Values that are not DateTime are neither deleted nor recorded as seen.
                        if (oDate is DateTime data)
                        {
                            // Compares day, month and year only, ignoring time. Example: rows
                            // dated 3 March 10:00, 5 March and 3 March 00:00 in that order: the
                            // backward walk keeps 3 March 00:00 and 5 March and deletes 3 March
                            // 10:00.
                            if (ListaUniks.Any(x => x.Day == data.Day && x.Month == data.Month && x.Year == data.Year))
                            {
                                row.Delete();
                                continue;
                            }
                            ListaUniks.Add(data);
                        }
                    }
                    // If tidying left the view empty, one row dated today is added and committed.
                    if (KItemsControlWithContentButtonStatic.ItemsSource.Count == 0)
                    {
                        DataRowView newDataRow = KItemsControlWithContentButtonStatic.ItemsSource.AddNew();
                        newDataRow[KItemsControlWithContentButtonStatic.ColumnDateName] = DateTime.Now.Date;
                        newDataRow.EndEdit();
                    }
                    // Both commands are re-evaluated because the tidy-up can change the row count
                    // either way.
                    KItemsControlWithContentButtonStatic.DeleteCommand.RaiseCanExecuteChanged();
                    KItemsControlWithContentButtonStatic.AddCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion
        #endregion
    }

}
