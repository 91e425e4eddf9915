/*
 * Declares a string attached value DeletedFieldName whose default is "Hidden"; there is no change
 * callback, so it is read-only data for whatever consumes it.
 */
using System.Windows;

namespace DalbeBex.Controls.AttachedDependencyProperties;

public class FieldDeletedAttached : DependencyObject
    {
        public static readonly DependencyProperty DeletedFieldNameProperty =
            DependencyProperty.RegisterAttached("DeletedFieldName", typeof(string), typeof(FieldDeletedAttached), new PropertyMetadata("Hidden"));

        public static string GetDeletedFieldName(DependencyObject obj) => (string) obj.GetValue(DeletedFieldNameProperty);

        public static void SetDeletedFieldName(DependencyObject obj, string value) => obj.SetValue(DeletedFieldNameProperty, value);
    }
