/*
 * Swaps an element's VerticalAlignment for a configured one while the element is at or above its
 * MaxHeight, and puts the old alignment back once it is smaller. Setting the attached
 * VerticalAlignmentWhenMaxHeight value hooks Loaded and Unloaded and, unless the value is Center,
 * watches ActualHeight. Each height change runs ActualHeightChanged. The replaced alignment is
 * saved in the read-only PreviewVerticalAlignment value and is restored from there. Loaded
 * re-attaches the height listener and Unloaded detaches it, so the listener is only active while
 * the element is in the tree.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.AttachedDependencyProperties;

public class AlignmentExtension : DependencyObject
    {
        /// <summary>
        /// Center is both the default and the "off" value: with Center, no height listener is kept,
        /// and ActualHeightChanged restores any saved alignment instead of swapping.
        /// </summary>
        private const VerticalAlignment VAWMHDefault = VerticalAlignment.Center;

        public static readonly DependencyProperty VerticalAlignmentWhenMaxHeightProperty =
            DependencyProperty.RegisterAttached("VerticalAlignmentWhenMaxHeight", typeof(VerticalAlignment),
                typeof(AlignmentExtension), new PropertyMetadata(VAWMHDefault, OnVerticalAlignmentWhenMaxHeightChanged));

        public static VerticalAlignment GetVerticalAlignmentWhenMaxHeight(DependencyObject obj)
            => (VerticalAlignment) obj.GetValue(VerticalAlignmentWhenMaxHeightProperty);

        public static void SetVerticalAlignmentWhenMaxHeight(DependencyObject obj, VerticalAlignment value) =>
            obj.SetValue(VerticalAlignmentWhenMaxHeightProperty, value);

        /// <summary>
        /// The element must be a FrameworkElement, or the cast throws. Removing each handler before
        /// adding it keeps a single Loaded and Unloaded subscription however often the value
        /// changes.
        /// </summary>
        private static void OnVerticalAlignmentWhenMaxHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement) d;
            element.Loaded -= ElementLoaded;
            element.Loaded += ElementLoaded;
            element.Unloaded -= ElementUnloaded;
            element.Unloaded += ElementUnloaded;

            // The listener is removed only when the old value had one attached. It is added only
            // for a non-Center value, so switching between two non-Center values ends with exactly
            // one listener.
            if ((VerticalAlignment) e.OldValue != VAWMHDefault)
                DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, typeof(FrameworkElement))
                    .RemoveValueChanged(element, ActualHeightChanged);

            if ((VerticalAlignment) e.NewValue != VAWMHDefault)
            {
                DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, typeof(FrameworkElement))
                    .AddValueChanged(element, ActualHeightChanged);
            }
            
            // Evaluates at once so the new setting takes effect without waiting for a resize;
            // setting Center here restores a saved alignment through the else branch.
            ActualHeightChanged(element, null);
        }
        
        /// <summary>
        /// Example: MaxHeight 200, VerticalAlignment Stretch, attached value Top. ActualHeight 200
        /// saves Stretch and applies Top. A later 150 restores Stretch and clears the saved value.
        /// MaxHeight defaults to infinity, so with no MaxHeight set the swap never happens.
        /// </summary>
        private static void ActualHeightChanged(object sender, EventArgs e)
        {
            FrameworkElement element = (FrameworkElement) sender;
            VerticalAlignment va = GetVerticalAlignmentWhenMaxHeight(element);
            VerticalAlignment? preview = GetPreviewVerticalAlignment(element);
            
            if (va != VAWMHDefault && element.ActualHeight >= element.MaxHeight)
            {
                // A non-null saved value means the swap is already applied, so repeated height
                // changes above the limit neither overwrite the saved alignment nor set it again.
                if (preview == null)
                {
                    SetPreviewVerticalAlignment(element, element.VerticalAlignment);
                    element.VerticalAlignment = va;
                }
            }
            else if (preview != null)
            {
                // The saved value is cleared before VerticalAlignment is restored, so the next
                // overflow saves the restored alignment afresh.
                element.ClearValue(PreviewVerticalAlignmentPropertyKey);
                element.VerticalAlignment = (VerticalAlignment)preview;
            }

        }

        /// <summary>
        /// Clears any listener left over, then re-adds it only when the feature is on, and
        /// re-evaluates because the height may have changed while unloaded.
        /// </summary>
        private static void ElementLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement) sender;
            DependencyPropertyDescriptor dpd =
                DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, typeof(FrameworkElement));
            dpd.RemoveValueChanged(element, ActualHeightChanged);
            if (GetVerticalAlignmentWhenMaxHeight(element) != VAWMHDefault)
            {
                dpd.AddValueChanged(element, ActualHeightChanged);
                ActualHeightChanged(element, null);
            }
        }

        /// <summary>
        /// Detaches the ActualHeight listener while the element is out of the tree; ElementLoaded
        /// adds it back.
        /// </summary>
        private static void ElementUnloaded(object sender, RoutedEventArgs e)
        {
            DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, typeof(FrameworkElement))
                .RemoveValueChanged((FrameworkElement) sender, ActualHeightChanged);
        }

        /// <summary>
        /// Read-only attached value; the key stays private, so only this class can write it. Null
        /// means no alignment is currently saved.
        /// </summary>
        private static readonly DependencyPropertyKey PreviewVerticalAlignmentPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("PreviewVerticalAlignment", typeof(VerticalAlignment?),
                typeof(AlignmentExtension), new PropertyMetadata( null));

        /// <summary>
        /// Public identifier of the saved alignment, for reading or binding from outside.
        /// </summary>
        public static readonly DependencyProperty PreviewVerticalAlignmentProperty =
            PreviewVerticalAlignmentPropertyKey.DependencyProperty;

        private static VerticalAlignment? GetPreviewVerticalAlignment(DependencyObject obj) =>
            (VerticalAlignment?) obj.GetValue(PreviewVerticalAlignmentProperty);

        private static void SetPreviewVerticalAlignment(DependencyObject obj, VerticalAlignment? value) =>
            obj.SetValue(PreviewVerticalAlignmentPropertyKey, value);
    }
