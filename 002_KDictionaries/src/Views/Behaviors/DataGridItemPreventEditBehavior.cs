/*
 * Attached to a DataGrid, cancels any cell edit whose row item is read-only or marked as deleted;
 * the handler is hooked on attach and unhooked on detach.
 */
using System;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using KDictionaries.ViewModels.EntityVM;

namespace KDictionaries.Views.Behaviors;

public class DataGridItemPreventEditBehavior : Behavior<DataGrid>
{
    protected override void OnAttached()
    {
        if (AssociatedObject == null) throw new NullReferenceException("AssociatedObject must not be null");
        AssociatedObject.BeginningEdit += AssociatedObject_BeginningEdit;
    }

    private void AssociatedObject_BeginningEdit(object? sender, DataGridBeginningEditEventArgs e)
    {
        // The cast throws if a row item does not implement IEditableEntity, so the grid must be
        // bound only to such items.
        var entity = (IEditableEntity)e.Row.Item;
        if (entity.IsReadOnly || entity.IsCheckedAsDeleted)
            e.Cancel = true;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.BeginningEdit -= AssociatedObject_BeginningEdit;
    }
}
