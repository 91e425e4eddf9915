/*
 * Delegate signature for handlers that receive PasswordChangedEventArgs from a sender.
 */
namespace DalbeBex.Common;

public delegate void PasswordChangedEventHandler(object sender, PasswordChangedEventArgs e);
