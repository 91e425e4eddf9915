using DalbeBex.Common;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls.Wizard
{
    /// <summary>
    /// Page of Wizard user control
    /// </summary>
    public class WizardPageUserControl : UserControl
    {
        /// <summary>
        /// Raised with this control as sender. Without subscribers, showing the page does nothing
        /// extra.
        /// </summary>
        public event SimpleEventHandler OnShow;
        /// <summary>
        /// Called when page shows up
        /// </summary>
        internal void RaiseOnShow() => OnShow?.Invoke(this);
    }
}
