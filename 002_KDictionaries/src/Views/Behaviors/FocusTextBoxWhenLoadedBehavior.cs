/*
 * Gives a TextBox keyboard focus and selects all its text whenever it raises Loaded, so typing
 * replaces the current value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace KDictionaries.Views.Behaviors;

public class FocusTextBoxWhenLoadedBehavior : Behavior<TextBox>
{
    protected override void OnAttached()
    {
        if (AssociatedObject == null) throw new NullReferenceException("AssociatedObject must not be null");
        AssociatedObject.Loaded += AssociatedObject_Loaded;
    }

    /// <summary>
    /// Uses sender rather than AssociatedObject; both are the same TextBox, since only that box is
    /// subscribed.
    /// </summary>
    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
        ((TextBox)sender).Focus();
        ((TextBox)sender).SelectAll();
    }

    protected override void OnDetaching()
    {
        AssociatedObject.Loaded -= AssociatedObject_Loaded;
    }
}
