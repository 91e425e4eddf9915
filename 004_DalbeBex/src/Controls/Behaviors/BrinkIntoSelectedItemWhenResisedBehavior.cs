using System.Windows;

namespace DalbeBex.Controls.Behaviors
{
    /// <summary>
    /// Behavior, welche ein als "BrinkElement" definiertes Element nach der Größenanpassung des Eltern-Elements
    /// in den Sichtbereich schiebt
    /// </summary>
    public class BrinkIntoSelectedItemWhenResisedBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The element thats should be brought into view when the owner element is resized.
        /// </summary>
        public static readonly DependencyProperty BrinkElementProperty =
            DependencyProperty.Register("BrinkElement", typeof(FrameworkElement), typeof(BrinkIntoSelectedItemWhenResisedBehavior),
                                                        new PropertyMetadata(null, BrinkElementChanged));


        /// <summary>
        /// Brought into view after every size change of the associated element.
        /// </summary>
        public FrameworkElement BrinkElement
        {
            get => (FrameworkElement)GetValue(BrinkElementProperty);
            set => SetValue(BrinkElementProperty, value);
        }

        /// <summary>
        /// Subscribed here and removed in OnCleanup, so each setup adds exactly one handler.
        /// </summary>
        protected override void OnSetup()
        {
            base.OnSetup();
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
        }

        protected override void OnCleanup()
        {
            base.OnCleanup();
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
        }

        private static void BrinkElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                element.BringIntoView();
            }
        }

        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            BringIntoView();
        }

        private void BringIntoView()
        {
            // Without a BrinkElement a resize does nothing.
            if (BrinkElement != null)
            {
                BrinkElement.BringIntoView();
            }
        }
    }
}
