/*
 * Keeps a DataGrid's auto-width columns sized to their content. It listens to the grid's Items
 * collection, and when items arrive in a collection that was empty, it queues a pass that
 * reassigns Auto width to every column already set to Auto.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Xaml.Behaviors;

namespace DalbeBex.Controls.Behaviors;

    public class RepairAutoWidthColumnsBehavior : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            (this.AssociatedObject.Items as INotifyCollectionChanged).CollectionChanged += ItemCollectionChanged;
        }

        protected override void OnDetaching()
        {
            (this.AssociatedObject.Items as INotifyCollectionChanged).CollectionChanged -= ItemCollectionChanged;
        }

        void ItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Count equal to the number added means the collection was empty before. Adding 1 item
            // to an empty grid gives 1 == 1 and runs; the next single add gives 2 != 1 and is
            // skipped. Items is an ItemCollection, which derives from CollectionView, so the cast
            // holds.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count > 0 &&
                ((CollectionView)sender).Count == e.NewItems.Count)
            {
                // Queued at Loaded priority, so it runs after this notification has returned and
                // the new rows are in the grid.
                base.Dispatcher.BeginInvoke(
                    new System.Action(
                        () =>
                            {
                                foreach (DataGridColumn column in AssociatedObject.Columns)
                                {
                                    // Reassigning Auto makes the column work out its auto width
                                    // again against the current rows.
                                    if (column.Width.IsAuto) column.Width = DataGridLength.Auto;
                                }
                            }
                    ),
                    System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }
    }
