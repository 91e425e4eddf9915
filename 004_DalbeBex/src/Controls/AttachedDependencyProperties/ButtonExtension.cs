/*
 * Declares the bool attached value CollapsedWhenCanNotExecute, default false, with no change
 * callback; it acts only where a style, trigger or other code reads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.AttachedDependencyProperties;

public class ButtonExtension : DependencyObject
    {
        public static readonly DependencyProperty CollapsedWhenCanNotExecuteProperty =
            DependencyProperty.RegisterAttached("CollapsedWhenCanNotExecute", typeof(bool), typeof(ButtonExtension),
                new PropertyMetadata(false));

        public static bool GetCollapsedWhenCanNotExecute(DependencyObject obj) =>
            (bool) obj.GetValue(CollapsedWhenCanNotExecuteProperty);

        public static void SetCollapsedWhenCanNotExecute(DependencyObject obj, bool value) =>
            obj.SetValue(CollapsedWhenCanNotExecuteProperty, value);
    }
