/*
 * A bindable checkbox menu item built on Prism's BindableBase. Its content, checked state, enabled
 * state and tooltip each notify through SetProperty and then call a virtual hook that subclasses
 * can override.
 */
using Prism.Mvvm;
namespace DalbeBex.Content.DockWindows.MenuBar.MenuItems
    {
        public class CheckBoxItem : BindableBase, IMenuBarItem
            {
                private object _content;
                private bool _isChecked;
                private string _toolTip;


                public object Content
                {
                    get => this._content;
                    // SetProperty compares the old and new values. Only on a real change does it
                    // store the value, run the hook and then raise PropertyChanged.
                    set => this.SetProperty(ref this._content, value, this.OnContentChanged);
                }

                public bool IsChecked
                {
                    get => this._isChecked;
                    set => this.SetProperty(ref this._isChecked, value, this.OnCheckedChanged);
                }

                public bool IsEnabled
                {
                    get => this._isEnabled;
                    set => this.SetProperty(ref this._isEnabled, value, this.OnEnabledChanged);
                }

                public string ToolTip
                {
                    get => this._toolTip;
                    set => this.SetProperty(ref this._toolTip, value, this.OnToolTipChanged);
                }

                protected virtual void OnContentChanged()
                {
                }

                protected virtual void OnIsEnabledChanged()
                {
                }

                protected virtual void OnToolTipChanged()
                {
                }

                protected virtual void OnEnabledChanged()
                {
                }

                protected virtual void OnCheckedChanged()
                {
                }
            
        /// <summary>
        /// Starts true, so a new checkbox is enabled until set otherwise. The checked state starts
        /// false.
        /// </summary>
        private bool _isEnabled = true;
    }
}
