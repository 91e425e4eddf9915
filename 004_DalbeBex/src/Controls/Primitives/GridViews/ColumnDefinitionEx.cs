/*
 * Extends a WPF grid column with a Visible flag that hides the column by coercing its Width and
 * MinWidth to 0 while the flag is false. Coercion keeps the locally set width and min width as
 * base values, so re-coercing after Visible turns true again restores them.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.Primitives.GridViews
{
    public class ColumnDefinitionEx : ColumnDefinition
    {
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            "Visible", typeof(bool), typeof(ColumnDefinitionEx), new PropertyMetadata(true, OnVisibleChanged));

        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        /// <summary>
        /// Overrides the Width and MinWidth metadata for this type only, attaching the coercion
        /// callbacks. The casts inside those callbacks depend on this, because the callbacks only
        /// ever run for a ColumnDefinitionEx.
        /// </summary>
        static ColumnDefinitionEx()
        {
            WidthProperty.OverrideMetadata(typeof(ColumnDefinitionEx), new FrameworkPropertyMetadata(
                WidthProperty.DefaultMetadata.DefaultValue, OnWidthChanged, CoerceWidth));
            MinWidthProperty.OverrideMetadata(typeof(ColumnDefinitionEx), new FrameworkPropertyMetadata(
                0.0, null, CoerceMinWidth));
        }

        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            obj.CoerceValue(WidthProperty);
            obj.CoerceValue(MinWidthProperty);
        }

        /// <summary>
        /// Acts only when the new width equals the default, and then re-applies both coercions.
        /// </summary>
        private static void OnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (Equals(e.NewValue, WidthProperty.DefaultMetadata.DefaultValue))
            {
                obj.CoerceValue(WidthProperty);
                obj.CoerceValue(MinWidthProperty);
            }
        }

        private static object CoerceWidth(DependencyObject obj, object nValue) => ((ColumnDefinitionEx)obj).Visible ? nValue : new GridLength(0);
        private static object CoerceMinWidth(DependencyObject obj, object nValue) => ((ColumnDefinitionEx)obj).Visible ? nValue : 0.0;
    }
}
