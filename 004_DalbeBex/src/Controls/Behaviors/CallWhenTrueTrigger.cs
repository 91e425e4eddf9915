/*
 * Turns a bool dependency property into an event: a view binds WhenTrue, and each time the value
 * changes to true the CallMethod event fires with the behavior itself as sender. Setting true
 * while it is already true raises nothing, because WPF only runs the change callback on a real
 * change, so the value must go back to false first.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;

namespace DalbeBex.Controls.Behaviors
{
    /// <summary>
    /// Behavior, welches das Event "CallMethod" auslöst, sobald "WhenTrue" auf true gesetzt wird.
    /// </summary>
    public class CallWhenTrueTrigger : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty WhenTrueProperty =
            DependencyProperty.Register(nameof(WhenTrue), typeof(bool), typeof(CallWhenTrueTrigger),
                                                            new PropertyMetadata(false, OnWhenTrueChanged));
        public event EventHandler<EventArgs> CallMethod;

        public bool WhenTrue
        {
            get => (bool)GetValue(WhenTrueProperty);
            set => SetValue(WhenTrueProperty, value);
        }
        
        private static void OnWhenTrueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (Equals(e.NewValue, true))
            {
                //Bem.: sender ist 'CallWhenTrueTrigger'
                var callFromViewModel = (CallWhenTrueTrigger)d;
                callFromViewModel.CallMethod?.Invoke(d, EventArgs.Empty);
            }
        }
    }
}
