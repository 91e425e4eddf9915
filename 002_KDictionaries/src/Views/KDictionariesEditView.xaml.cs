/*
 * Code-behind of the dictionaries editor. It links itself to the view model and implements the
 * view side of saving. Whenever the DataContext changes, it registers itself as the view model's
 * View, which lets Save call IsReadyToSave and ExposeErrors. IsReadyToSave first checks every
 * tab's items for errors, selecting the first tab that fails and showing one message, and then
 * scans all DataGrids for rows with validation errors. AddNewItemCommand_Callback scrolls to a
 * newly added item and puts it into edit mode.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DalbeBex.Common;
using DalbeBex.MVVM;
using DalbeBex.Resources.Lang.TextDict;
using KDictionaries.ViewModels;
using KDictionaries.ViewModels.EntityVM;

namespace KDictionaries.Views;

public partial class KDictionariesEditView : IKDictionariesEditView
{
    public KDictionariesEditView() => InitializeComponent();

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Clears the old view model's View only if it still points here, so a view that has since
        // taken over stays attached.
        if (e.OldValue is KDictionariesEditViewModel old && old.View == this) old.View = null!;
        if (e.NewValue is KDictionariesEditViewModel @new) @new.View = this;
    }

    private void AddNewItemCommand_Callback(object sender, ViewCallbackObjectEventArgs e)
    {
        if (e.ViewObject is not Visual view)
            return;
        if (WPFCommonFunctions.FindVisualChild<DataGrid>(view) is { } dataGrid)
        {
            dataGrid.ScrollIntoView(e.Data);
            // Deferred at Background priority so the layout triggered by ScrollIntoView can finish
            // before the item is selected and editing starts in the first column.
            Dispatcher.BeginInvoke(() =>
            {
                dataGrid.Focus();
                dataGrid.SelectedValue = e.Data;
                dataGrid.CurrentCell = new DataGridCellInfo(e.Data, dataGrid.Columns[0]);
                dataGrid.BeginEdit();
            }, System.Windows.Threading.DispatcherPriority.Background);
        }
    }

    void FindAllErrors(out List<string> errors)
    {
        errors = new List<string>();
        var errorCount = 0;
        var selectItemFirstError = false;
        foreach (var viewModel in tabControl.Items.Cast<IDictionaryEditViewModel>())
        {
            var wrongItems = viewModel.GetItems().Where(x => x.HasError);
            if (wrongItems is null || wrongItems is null || wrongItems.Count() <= 0)
                continue;
            errorCount += wrongItems.Count();
            errors.Add(viewModel.HeaderText);
            // Only the first tab with errors is selected, so the user lands on the earliest
            // failing dictionary.
            if (!selectItemFirstError)
            {
                selectItemFirstError = true;
                tabControl.SelectedItem = viewModel;
            }
        }

        // One message covers all tabs: with two tabs holding 3 and 1 bad items, the template
        // receives the quoted tab names, 2 and 4.
        if (errors.Count > 0)
            MessageBox.Show(
                LanguageDict.GetText("txt.KDictionary.Errors.Text",
                    $"\"{string.Join("\", \"", errors)}\"", errors.Count.ToString(),
                    errorCount.ToString()),
                LanguageDict.GetText("txt.KDictionary.Errors.Title"), MessageBoxButton.OK, MessageBoxImage.Error);
    }

    bool IKDictionariesEditView.IsReadyToSave()
    {
        int FindError(DataGrid dataGrid)
        {
            // Each grid counts as 1, however many of its rows have errors; the row that is
            // returned is scrolled into view.
            if (WPFCommonFunctions.ItemsControlFindHasError<DataGridRow>(dataGrid) is { } row)
            {
                dataGrid.ScrollIntoView(row.DataContext);
                return 1;
            }

            return 0;
        }

        // ReSharper disable once TooWideLocalVariableScope
        FindAllErrors(out var errors);
        // Item-level errors have already produced a message, so the grid scan is skipped.
        if (errors.Count > 0) return false;
        var errorCount = 0;
        // ReSharper disable once TooWideLocalVariableScope
        var dataGrids = WPFCommonFunctions
            .EnumerableChildrenTree(tabControl)
            .Where(x => x is DataGrid)
            .Cast<DataGrid>();
        foreach (var dataGrid in dataGrids)
        {
            errorCount += FindError(dataGrid);
        }

        // Grids with errors produce a second message that gives how many grids failed.
        if (errorCount > 0)
            MessageBox.Show(LanguageDict.GetText("txt.KDictionary.Errors.Field", $"{errorCount}"),
                LanguageDict.GetText("txt.KDictionary.Errors.Title"), MessageBoxButton.OK, MessageBoxImage.Error);
        return errorCount == 0;
    }

    /// <summary>
    /// Only the message and the tab selection matter here; the collected list is discarded.
    /// </summary>
    void IKDictionariesEditView.ExposeErrors()
    {
        // ReSharper disable once TooWideLocalVariableScope
        FindAllErrors(out var errors);
    }
}
