/*
 * Declares attached properties that any DependencyObject can carry: two print flags (PrintValue
 * defaults to true, IsNotPrintedInEmptyMode to false) and three background brushes for the normal,
 * focused and mouse-over states, which default to null. Each property has the static Get/Set pair
 * that XAML uses to read and assign it. No change callbacks are registered, so a value only has an
 * effect where styles or other code read it.
 */
using System.Windows;
using System.Windows.Media;

namespace DalbeBex.Controls.AttachedDependencyProperties
{
    public class KDokumentPropertyAttached : DependencyObject
    {
        /// <summary>
        /// Defaults to true, so an element that never sets it reads as printable.
        /// </summary>
        public static readonly DependencyProperty PrintValueProperty =
            DependencyProperty.RegisterAttached("PrintValue", typeof(bool), typeof(KDokumentPropertyAttached), new PropertyMetadata(true));

        public static bool GetPrintValue(DependencyObject obj)
        {
            return (bool)obj.GetValue(PrintValueProperty);
        }

        public static void SetPrintValue(DependencyObject obj, bool value)
        {
            obj.SetValue(PrintValueProperty, value);
        }

        /// <summary>
        /// Defaults to false, so an element must opt in explicitly.
        /// </summary>
        public static readonly DependencyProperty IsNotPrintedInEmptyModeProperty =
        DependencyProperty.RegisterAttached("IsNotPrintedInEmptyMode", typeof(bool), typeof(KDokumentPropertyAttached), new PropertyMetadata(false));

        public static bool GetIsNotPrintedInEmptyMode(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNotPrintedInEmptyModeProperty);
        }

        public static void SetIsNotPrintedInEmptyMode(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNotPrintedInEmptyModeProperty, value);
        }

        /// <summary>
        /// Registered as SolidColorBrush, so only such a brush or null can be stored and the
        /// getter's cast cannot fail. Null means no brush has been chosen.
        /// </summary>
        public static readonly DependencyProperty NormalBackgroundProperty =
        DependencyProperty.RegisterAttached("NormalBackground", typeof(SolidColorBrush), typeof(KDokumentPropertyAttached), new PropertyMetadata(null));

        public static SolidColorBrush GetNormalBackground(DependencyObject obj)
        {
            return (SolidColorBrush)obj.GetValue(NormalBackgroundProperty);
        }

        public static void SetNormalBackground(DependencyObject obj, SolidColorBrush value)
        {
            obj.SetValue(NormalBackgroundProperty, value);
        }

        /// <summary>
        /// Same typing and null default as NormalBackground, used for the focused state.
        /// </summary>
        public static readonly DependencyProperty FocusBackgroundProperty =
        DependencyProperty.RegisterAttached("FocusBackground", typeof(SolidColorBrush), typeof(KDokumentPropertyAttached), new PropertyMetadata(null));

        public static SolidColorBrush GetFocusBackground(DependencyObject obj)
        {
            return (SolidColorBrush)obj.GetValue(FocusBackgroundProperty);
        }

        public static void SetFocusBackground(DependencyObject obj, SolidColorBrush value)
        {
            obj.SetValue(FocusBackgroundProperty, value);
        }

        /// <summary>
        /// Same typing and null default as NormalBackground, used for the mouse-over state.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
        DependencyProperty.RegisterAttached("MouseOverBackground", typeof(SolidColorBrush), typeof(KDokumentPropertyAttached), new PropertyMetadata(null));
        
        public static SolidColorBrush GetMouseOverBackground(DependencyObject obj)
        {
            return (SolidColorBrush)obj.GetValue(MouseOverBackgroundProperty);
        }

        public static void SetMouseOverBackground(DependencyObject obj, SolidColorBrush value)
        {
            obj.SetValue(MouseOverBackgroundProperty, value);
        }
    }
}
