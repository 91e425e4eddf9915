using Microsoft.Xaml.Behaviors;
using System;
using System.Reflection;
using System.Windows;

namespace DalbeBex.Controls.Behaviors
{
    /// <summary>
    ///  Behavior, welches das Event im ViewModel aufruft damit die Befehle in künftigen Behavior ausgeführt wird.
    /// Voraussetzung ist ein Event im ViewModel, welches in ebenfalls im View als "TriggerEventName" angegeben werden muss.
    /// Beispiel:
    /// Im ViewModel "MainMainWindowViewModel" wird ein Event mit dem NamenSpeicherFeld(mit ""Get" und "Set") deklariert. 
    /// Im View "MainWindow" wird ebenfalls der Name des Events definiert. Somit wird am Ende nur das Event "Triggert" und alle 
    /// befehle bezüglich des Events, der in einem seperaterm Behavoir im View befinden wird, ausgeführt.
    /// </summary>
    public class CallFromViewModel : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Name of a public event on the DataContext, looked up by reflection. Its delegate type
        /// must be EventHandler, otherwise AddEventHandler throws.
        /// </summary>
        public static readonly DependencyProperty TriggerEventNameProperty =
            DependencyProperty.Register("TriggerEventName", typeof(string), typeof(CallFromViewModel),
                                                            new PropertyMetadata(null, OnTriggerEventNameChanged));

        /// <summary>
        /// Set only after the event was found and hooked. Null therefore means no live
        /// subscription.
        /// </summary>
        public object ViewModel { get; private set; }

        public event EventHandler CallMethod;

        public string TriggerEventName
        {
            get => (string)GetValue(TriggerEventNameProperty);
            set => SetValue(TriggerEventNameProperty, value);
        }
        
        //Bem.: sender ist 'CallFromViewModel'
        private static void OnTriggerEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The old name comes from e.OldValue for the detach, and the new name is read from the
            // property for the attach. Without a subscription nothing happens here, so a new name
            // only takes effect at the next DataContext change.
            var callFromViewModel = (CallFromViewModel)d;
            if (callFromViewModel.ViewModel != null)
            {
                callFromViewModel.ChangeViewModelAndAttachEvent((string)e.OldValue, callFromViewModel.ViewModel);
            }
        }

        protected override void OnAttached()
        {
            // DataContextChanged does not fire for a DataContext already present, so it is hooked
            // here.
            ChangeViewModelAndAttachEvent(TriggerEventName, AssociatedObject.DataContext); //{AssociatedObject.DataContext} in Here = example{MainViewModel}
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
        }

        protected override void OnDetaching()
        {
            // A null view model only detaches.
            ChangeViewModelAndAttachEvent(TriggerEventName, null);
            AssociatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;
        }

        /// <summary>
        /// Method, which is executed when the view model is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) //Bem.: e.NewValye = example{MainViewModel}
        {
            // The same object is ignored, which avoids a second handler on it.
            if (ViewModel != e.NewValue)
            {
                ChangeViewModelAndAttachEvent(TriggerEventName, e.NewValue); //{e.NewValye} in Here = example{MainViewModel}
            }
        }

        /// <summary>
        /// Remove the attached event handling from the old View Model and Attach the event handling to new View Model.
        /// This method is called when Trugger event name is changed or ViewModel(DataContext) is changed
        /// </summary>
        private void ChangeViewModelAndAttachEvent(string oldEventTrigger, object newViewModel)
        {
            // Detaching comes first so that no handler stays on the previous view model.
            if (ViewModel != null)
            {
                DetachViewModelEvent(ViewModel, oldEventTrigger);
            }

            if (newViewModel != null)
            {
                AttachViewModelEvent(newViewModel, TriggerEventName);
            }
        }     

        /// <summary>
        /// Attach the event, specified in the TiggerEventName
        /// </summary>
        private void AttachViewModelEvent(object newViewModel, string newEventTrigger)
        {
            var eventInfo = newViewModel.GetType().GetEvent(newEventTrigger);
            if (eventInfo != null)
            {
                eventInfo.AddEventHandler(newViewModel, new EventHandler(TriggerEventNameHandler));
                ViewModel = newViewModel;
            }
        }

        private void DetachViewModelEvent(object oldViewModel, string oldEventTrigger)
        {
            var eventInfo = oldViewModel.GetType().GetEvent(oldEventTrigger);
            if (eventInfo != null)
            {
                // A new delegate instance still removes the handler, because delegates compare by
                // target and method.
                eventInfo.RemoveEventHandler(oldViewModel, new EventHandler(TriggerEventNameHandler));
                ViewModel = null;
            }
        }

        /// <summary>
        /// Method, which is executed when the attached event in viewmodel is executed
        /// </summary>
        /// <param name="sender">Who is calling the event, in this case viewmodel, should be ignored</param>
        /// <param name="e"></param>
        private void TriggerEventNameHandler(object sender, EventArgs e)
        {
            // The view model is forwarded as sender.
            CallMethod?.Invoke(sender, e);
        }
    }
}
