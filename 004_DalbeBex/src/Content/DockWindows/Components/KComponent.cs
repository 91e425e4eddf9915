/*
 * Base for dockable screen components. It holds an identifier, a fixed display order, a dock side
 * and the ShowComponent and IsEnabled flags, and raises PropertyChanged on each change so a
 * manager can react. Identifier and OrderOnScreen can only be read through IKComponent.
 */
using Prism.Mvvm;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using DalbeBex.Collections;

namespace DalbeBex.Content.DockWindows.Components
{
    public class KComponent : BindableBase, IKComponent , INotifyPropertyChanged
    {
        private string _identity;
        private int _orderOnScreen;
        private bool _showCompoent = true;
        private Dock dockPossition;
        private bool _isEnabled = true;


        string IKComponent.Identifier => _identity;
        int IKComponent.OrderOnScreen => _orderOnScreen;
        public bool ShowComponent
        {
            get => _showCompoent;
            set
            {
                if (_showCompoent == value)
                    return;
                SetProperty(ref _showCompoent, value);
            }
        }

        public Dock DockPossition 
        { 
            get => dockPossition; 
            protected set
            {
                if (dockPossition == value)
                {
                    return;
                }

                dockPossition = value;
                OnPropertyChanged(nameof(DockPossition));
            }
        }
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                    return;

                SetProperty(ref _isEnabled, value);
            }
        }
        /// <summary>
        /// Called by subclasses from their constructors; the identifier is the name
        /// KComponentsManager uses to look components up.
        /// </summary>
        protected void SetIdentity(string identity)
        {
            SetProperty(ref _identity, identity);
        }

        /// <summary>
        /// The order is fixed for the component's life, since nothing here sets it again.
        /// </summary>
        protected KComponent(int orderOnScreen)
        {
            _orderOnScreen = orderOnScreen;
        }
    }
}
