/*
 * Declares the attached values that describe a caption for a control: its text, font size, brush,
 * dock side, index and whether it hides when empty. The class also acts as a one-way
 * IValueConverter that turns a control into a Visibility for its caption. The converter reads the
 * control's Caption and HideEmptyCaption values to decide.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DalbeBex.Controls.AttachedDependencyProperties;
public class ControlExtensionCaption : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Defaults: font size 10, docked at the top, black brush, and empty captions hidden.
        /// </summary>
        public static readonly DependencyProperty CaptionFontSizeProperty =
            DependencyProperty.RegisterAttached("CaptionFontSize", typeof(double), typeof(ControlExtensionCaption),
                new PropertyMetadata(10.0));

        public static readonly DependencyProperty DockCaptionProperty =
            DependencyProperty.RegisterAttached("DockCaption", typeof(Dock), typeof(ControlExtensionCaption),
                new PropertyMetadata(Dock.Top));

        public static readonly DependencyProperty CaptionColorProperty =
            DependencyProperty.RegisterAttached("CaptionColor", typeof(Brush), typeof(ControlExtensionCaption),
                new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty HideEmptyCaptionProperty =
            DependencyProperty.RegisterAttached("HideEmptyCaption", typeof(bool), typeof(ControlExtensionCaption),
                new PropertyMetadata(true));

        /// <summary>
        /// Caption and CaptionIndex use metadata with no default, so both read as null until set.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.RegisterAttached("Caption", typeof(string), typeof(ControlExtensionCaption),
                new PropertyMetadata());

        public static readonly DependencyProperty CaptionIndexProperty =
            DependencyProperty.RegisterAttached("CaptionIndex", typeof(int?), typeof(ControlExtensionCaption),
                new PropertyMetadata());
        
        public static string GetCaption(DependencyObject obj) => (string) obj.GetValue(CaptionProperty);

        public static void SetCaption(DependencyObject obj, string value) => obj.SetValue(CaptionProperty, value);

        public static bool GetHideEmptyCaption(DependencyObject obj) => (bool) obj.GetValue(HideEmptyCaptionProperty);

        public static void SetHideEmptyCaption(DependencyObject obj, bool value) =>
            obj.SetValue(HideEmptyCaptionProperty, value);

        public static Dock GetDockCaption(DependencyObject obj) => (Dock) obj.GetValue(DockCaptionProperty);

        public static void SetDockCaption(DependencyObject obj, Dock value) => obj.SetValue(DockCaptionProperty, value);

        public static double GetCaptionFontSize(DependencyObject obj) => (double) obj.GetValue(CaptionFontSizeProperty);

        public static void SetCaptionFontSize(DependencyObject obj, double value) =>
            obj.SetValue(CaptionFontSizeProperty, value);

        public static Brush GetCaptionColor(DependencyObject obj) => (Brush) obj.GetValue(CaptionColorProperty);

        public static void SetCaptionColor(DependencyObject obj, Brush value) => obj.SetValue(CaptionColorProperty, value);

        public static int? GetCaptionIndex(DependencyObject obj) => (int?) obj.GetValue(CaptionIndexProperty);

        public static void SetCaptionIndex(DependencyObject obj, int? value) => obj.SetValue(CaptionIndexProperty, value);

        /// <summary>
        /// The explicit interface form means Convert is reached only through IValueConverter, for
        /// example by a binding. Example: Caption "" with HideEmptyCaption left at true gives
        /// Collapsed; the same caption with HideEmptyCaption false gives Visible. A value that is
        /// not a DependencyObject always gives Visible.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DependencyObject depObj)
            {
                var caption = GetCaption(depObj);
                var hideEmpty = GetHideEmptyCaption(depObj);
                if (string.IsNullOrEmpty(caption) && hideEmpty == true)
                    return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Converting back is not supported, so bindings using this converter must be one-way.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
