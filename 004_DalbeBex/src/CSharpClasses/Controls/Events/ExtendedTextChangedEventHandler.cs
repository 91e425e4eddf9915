/*
 * Delegate signature for handlers that receive ExtendedTextChangedEventArgs from a sender.
 */
namespace CSharpClasses.Controls.Events;

public delegate void ExtendedTextChangedEventHandler(object sender, ExtendedTextChangedEventArgs e);
