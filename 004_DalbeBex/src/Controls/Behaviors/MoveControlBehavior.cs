/*
 * Drags an element around its parent Canvas with the left mouse button. Mouse-down records where
 * inside the element it was grabbed and captures the mouse. Mouse-move sets Canvas.Left and
 * Canvas.Top so that grab point follows the pointer. Mouse-up releases the capture. Until the
 * first drag, size changes set the element's position from its own size.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using DalbeBex.Common;

namespace DalbeBex.Controls.Behaviors;

    public class MoveControlBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Set on the first move and never reset, so afterwards size changes no longer reposition
        /// the element.
        /// </summary>
        bool _isMoved;
        bool _isMoving;
        /// <summary>
        /// Grab point inside the element, subtracted from the pointer so the element does not jump
        /// to put its corner under the cursor.
        /// </summary>
        Point _offset;
        Canvas _canvas;
        Point _position;
        
         public MoveControlBehavior()
        {
            
        }

        protected override void OnSetup()
        {
            base.OnSetup();
        }

        /// <summary>
        /// Uses half the element's own new size, not the Canvas size: an 80 by 40 element gets Left
        /// 40 and Top 20.
        /// </summary>
        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!_isMoved)
            {
                Canvas.SetLeft(AssociatedObject, e.NewSize.Width / 2 );
                Canvas.SetTop(AssociatedObject, e.NewSize.Height / 2);
            
            }
        }

        protected override void OnCleanup()
        {
            base.OnCleanup();
        }

        /// <summary>
        /// Does nothing unless a Canvas is an ancestor. Capturing the mouse keeps move and up
        /// events coming even when the pointer leaves the element.
        /// </summary>
        private void AssociatedObject_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var parent = AssociatedObject.FindVisualParent<Canvas>();
            if (parent != null)
            {
                _canvas = parent;
                _offset = new Point(e.GetPosition(AssociatedObject).X, e.GetPosition(AssociatedObject).Y);
                _isMoving = true;
                AssociatedObject.CaptureMouse();
                _position = new Point(Canvas.GetLeft(AssociatedObject), Canvas.GetTop(AssociatedObject));
            }
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            AssociatedObject.ReleaseMouseCapture();
            _isMoving = false;
            _canvas = null;
        }

        private void AssociatedObject_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Example: grabbed at (10, 5) inside the element, pointer at (110, 45) on the Canvas,
            // so Left becomes 100 and Top 40.
            if (_isMoving)
            {
                _position.X = e.GetPosition(_canvas).X - _offset.X;
                var y = _position.Y;
                y = e.GetPosition(_canvas).Y - _offset.Y;
                _position.Y = y;

                Canvas.SetLeft(AssociatedObject, _position.X);
                Canvas.SetTop(AssociatedObject, _position.Y);
                _isMoved = true;
            }
        }
    }
