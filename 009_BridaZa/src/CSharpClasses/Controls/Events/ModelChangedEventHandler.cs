/*
 * Declares the delegate signature for ModelChanged events, passing the sender and
 * ModelChangedEventArgs.
 */
namespace CSharpClasses.Controls.Events
{
    public delegate void ModelChangedEventHandler(object sender, ModelChangedEventArgs e);
}
