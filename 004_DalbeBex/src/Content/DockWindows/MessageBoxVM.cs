/*
 * Extends MessageBoxModelView so that a pressed button, after the base handling has run, raises
 * ButtonAction with both the result and the box's Parameter.
 */
using System;
using System.Windows;

namespace DalbeBex.Content.DockWindows
{
    /// <summary>
    /// A MessageBoxModelView whose buttons report the result together with the box's Parameter.
    /// </summary>
    public class MessageBoxVM : MessageBoxModelView
    {
        public new event EventHandler<MessageBoxResultReturn> ButtonAction;

        public MessageBoxVM(string text, string caption) : base(text, caption) { }
        public MessageBoxVM(string text) : base(text) { }
        public MessageBoxVM(string text, string caption, MessageBoxButton button) : base(text, caption, button) { }

        protected override void ButtonExecute(MessageBoxResult result)
        {
            // DockWindowController.ShowMessageBox puts its DockWindow in Parameter and closes the
            // inner window from this event.
            base.ButtonExecute(result);
            ButtonAction?.Invoke(this, new MessageBoxResultReturn(result, Parameter));
        }
    }
}
