/*
 * Declares the delegate for events that carry ExtendedTextChangedEventArgs along with the sender.
 */
namespace CSharpClasses.Controls.Events
{
    public delegate void ExtendedTextChangedEventHandler(object sender, ExtendedTextChangedEventArgs e);
}
