/*
 * Declares per-column attached settings: the width unit type, the current sort direction, and
 * whether sorting and resizing are allowed. None has a change callback, so the values act only
 * where other code reads them. GetCanUserResize and SetCanUserResize are a second pair of
 * accessors over the same CanResize value.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;

namespace DalbeBex.Controls.AttachedDependencyProperties;

public class GridViewColumnParameterAttached : DependencyObject
    {
        /// <summary>
        /// Star by default; the metadata sets no framework flags, so changing it triggers no layout
        /// pass by itself.
        /// </summary>
        public static readonly DependencyProperty WidthTypeProperty =
            DependencyProperty.RegisterAttached("WidthType", typeof(GridUnitType), typeof(GridViewColumnParameterAttached),
                new FrameworkPropertyMetadata(GridUnitType.Star));

        /// <summary>
        /// A null direction stands for "not sorted"; this is also the default.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached(
            "SortDirection", typeof(ListSortDirection?), typeof(GridViewColumnParameterAttached), new UIPropertyMetadata(null));

        /// <summary>
        /// Both sorting and resizing are allowed unless set to false.
        /// </summary>
        public static readonly DependencyProperty CanSortProperty = DependencyProperty.RegisterAttached("CanSort",
            typeof(bool), typeof(GridViewColumnParameterAttached), new PropertyMetadata(true));

        public static readonly DependencyProperty CanResizeProperty = DependencyProperty.RegisterAttached("CanResize",
            typeof(bool), typeof(GridViewColumnParameterAttached), new PropertyMetadata(true));

        public static GridUnitType GetWidthType(DependencyObject obj) => (GridUnitType) obj.GetValue(WidthTypeProperty);

        public static void SetWidthType(DependencyObject obj, GridUnitType value) => obj.SetValue(WidthTypeProperty, value);

        public static bool GetCanSort(DependencyObject obj) => (bool) obj.GetValue(CanSortProperty);

        public static void SetCanSort(DependencyObject obj, bool value) => obj.SetValue(CanSortProperty, value);

        public static ListSortDirection? GetSortDirection(DependencyObject obj) =>
            (ListSortDirection?) obj.GetValue(SortDirectionProperty);

        public static void SetSortDirection(DependencyObject obj, ListSortDirection? value) =>
            obj.SetValue(SortDirectionProperty, value);

        public static bool GetCanResize(DependencyObject obj) => (bool) obj.GetValue(CanResizeProperty);

        public static void SetCanResize(DependencyObject obj, bool value) => obj.SetValue(CanResizeProperty, value);

        /// <summary>
        /// Reads CanResizeProperty, so it always returns the same value as GetCanResize.
        /// </summary>
        public static bool GetCanUserResize(DependencyObject obj) => (bool) obj.GetValue(CanResizeProperty);

        /// <summary>
        /// Protected, so only derived classes can write CanResize through this name; outside code
        /// uses SetCanResize.
        /// </summary>
        protected static void SetCanUserResize(DependencyObject obj, bool value) => obj.SetValue(CanResizeProperty, value);
    }
