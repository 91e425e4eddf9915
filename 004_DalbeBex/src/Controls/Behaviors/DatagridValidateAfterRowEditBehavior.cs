/*
 * After a row edit is cancelled, runs the row's validation again so error markers match the
 * restored values.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DalbeBex.Controls.Behaviors
{
    public class DataGridValidateAfterRowEditBehavior : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            AssociatedObject.RowEditEnding += DatagridRowEditEndingHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RowEditEnding -= DatagridRowEditEndingHandler;
        }

        private static void DatagridRowEditEndingHandler(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Validation is queued at Background priority so it runs after the DataGrid has
            // finished cancelling the edit; ValidateWithoutUpdate checks the rules without writing
            // values to the source.
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                ((DataGrid)sender).Dispatcher.BeginInvoke(new Action(() =>
                {
                    e.Row.BindingGroup.ValidateWithoutUpdate();
                }), DispatcherPriority.Background);
            }
        }
    }
}
