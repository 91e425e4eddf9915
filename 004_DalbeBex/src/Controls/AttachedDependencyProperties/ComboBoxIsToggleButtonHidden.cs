/*
 * Declares the bool attached value IsToggleButtonHidden, default false, without a change callback,
 * so setting it has an effect only where something reads it.
 */
using System.Windows;
using DalbeBex.Controls.Behaviors;

namespace DalbeBex.Controls.AttachedDependencyProperties;

public class ComboBoxIsToggleButtonHidden : DependencyObject
    {
        public static readonly DependencyProperty IsToggleButtonHiddenProperty =
            DependencyProperty.RegisterAttached("IsToggleButtonHidden", typeof(bool), typeof(ComboBoxIsToggleButtonHidden), new PropertyMetadata(false));

        public static bool GetIsToggleButtonHidden(DependencyObject obj) =>
            (bool)obj.GetValue(IsToggleButtonHiddenProperty);

        public static void SetIsToggleButtonHidden(DependencyObject obj, bool value) =>
            obj.SetValue(IsToggleButtonHiddenProperty, value);

    }
