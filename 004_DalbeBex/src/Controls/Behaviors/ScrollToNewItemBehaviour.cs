/*
 * Scrolls an ItemsControl to its last item whenever items are added to its ItemsSource. It
 * subscribes only while the control is loaded. OnLoaded hooks the current ItemsSource and watches
 * the ItemsSource property. ItemsSourceChanged moves the subscription when the source is replaced,
 * and OnUnLoaded undoes both hooks. The itemsSource field holds the collection currently
 * subscribed, so it can be unsubscribed on a swap.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DalbeBex.Common;
using Microsoft.Xaml.Behaviors;

namespace DalbeBex.Controls.Behaviors;

    public class ScrollToNewItemBehaviour : Behavior<ItemsControl>
    {
        private INotifyCollectionChanged itemsSource;

        /// <summary>
        /// Only the Loaded and Unloaded hooks are made here; collection tracking starts in
        /// OnLoaded.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnLoaded;
        }

        /// <summary>
        /// Unsubscribes the previous collection first, so a replaced source stops triggering
        /// scrolls. A new source that does not raise change notifications leaves the field null.
        /// </summary>
        private void ItemsSourceChanged(object sender, EventArgs e)
        {
            if (itemsSource != null)
            {
                itemsSource.CollectionChanged -= CollectionChanged;
            }

            var itemsControl = sender as ItemsControl;
            if (itemsControl != null)
            {
                var source = itemsControl.ItemsSource as INotifyCollectionChanged;
                if (source != null)
                {
                    source.CollectionChanged += CollectionChanged;
                    itemsSource = source;
                    return;
                }
            }

            itemsSource = null;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnLoaded;
        }

        /// <summary>
        /// Watches for ItemsSource being replaced later, then hooks the current source if it raises
        /// change notifications.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var prop = DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ItemsControl.ItemsSourceProperty, typeof(System.Windows.Controls.ItemsControl));
            if (prop != null)
                prop.AddValueChanged(sender, ItemsSourceChanged);

            var source = AssociatedObject.ItemsSource as INotifyCollectionChanged;
            if (source == null)
            {
                itemsSource = null;
                return;
            }

            source.CollectionChanged += CollectionChanged;
            itemsSource = source;
        }

        /// <summary>
        /// Stops watching ItemsSource and unsubscribes the current source, so an unloaded control
        /// receives no further notifications.
        /// </summary>
        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            var prop = DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ItemsControl.ItemsSourceProperty, typeof(System.Windows.Controls.ItemsControl));
            if (prop != null)
                prop.RemoveValueChanged(sender, ItemsSourceChanged);

            itemsSource = null;
            var notify = AssociatedObject.ItemsSource as INotifyCollectionChanged;
            if (notify == null)
            {
                return;
            }

            notify.CollectionChanged -= CollectionChanged;
        }

        /// <summary>
        /// Only Add is handled. The item taken is the last one in Items, so an insert anywhere else
        /// still scrolls to the end.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var count = AssociatedObject.Items.Count;
                if (count == 0)
                {
                    return;
                }

                // BringIntoView needs a generated container; when the item has none yet,
                // GetTreeViewItem is called with it instead and its result is not used.
                var item = AssociatedObject.Items[count - 1];
                var container = AssociatedObject.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (container != null)
                {
                    container.BringIntoView();
                    return;
                }

                this.AssociatedObject.GetTreeViewItem(item);
            }
        }
    }
