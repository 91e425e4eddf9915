/*
 * Stops a DataGrid from entering edit mode on rows whose item is marked for deletion.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace KDictionaries.Views.Behaviors
{
    public class DataGridItemDeletedCheckedBehavior : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject == null)
            {
                throw new NullReferenceException("AssociatedObject must not be null");
            }

            AssociatedObject.BeginningEdit += AssociatedObject_BeginningEdit;
        }

        private void AssociatedObject_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Assumes each row item implements IEditableEntity; any other item makes the cast
            // throw.
            if (((ViewModels.EntityVM.IEditableEntity)e.Row.Item).IsCheckedAsDeleted)
            {
                // Cancelling keeps the row read-only while its deletion mark is set, and clearing
                // the mark allows editing again.
                e.Cancel = true;
                return;
            }
        }

        protected override void OnDetaching()
        {
            // Unsubscribing here releases the handler attached in OnAttached.
            AssociatedObject.BeginningEdit -= AssociatedObject_BeginningEdit;
        }
    }
}
