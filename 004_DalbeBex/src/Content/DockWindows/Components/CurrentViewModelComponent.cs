/*
 * Holds the one control shown as the main content and reports each change with both its old and
 * new value; other components such as BookmarkComponent write to it to switch the view.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using DalbeBex.Content.DockWindows.Interface;
using System;

namespace DalbeBex.Content.DockWindows.Components
{
    public class CurrentViewModelComponent : KComponent
    {
        public const string Name = "content";

        private IControl? currentViewModel;
        public IControl? CurrentViewModel
        {
            get => currentViewModel;
            set
            {
                if (Equals(currentViewModel, value))
                {
                    return;
                }

                // The old value is captured here because SetProperty has already stored the new
                // one when it runs the callback, so a switch from bookmark A to B reports A as old
                // and B as new.
                var curValue = currentViewModel;

                SetProperty(ref currentViewModel, value, () =>
                {
                    CurrentViewModelChanged?.Invoke(this, new CurrentViewModelViewModelChangedEventArgs(curValue, currentViewModel));
                });
            }
        }

        public event EventHandler<CurrentViewModelViewModelChangedEventArgs> CurrentViewModelChanged;

        /// <summary>
        /// int.MaxValue as OrderOnScreen puts it after every other component in the ascending order
        /// used by KComponentsManager.
        /// </summary>
        public CurrentViewModelComponent() : base(int.MaxValue)
        {
            SetIdentity(Name);
            DockPossition = Dock.Bottom;
        }
    }

    public class CurrentViewModelViewModelChangedEventArgs : EventArgs
    {

        public IControl? OldValue { get; }
        public IControl? NewValue { get; }
        public CurrentViewModelViewModelChangedEventArgs(IControl? oldValue, IControl? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
