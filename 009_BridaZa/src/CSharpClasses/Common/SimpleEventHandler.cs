/*
 * Declares a delegate for events that pass only the sender and no event data.
 */
namespace CSharpClasses.Common
{
    public delegate void SimpleEventHandler(object sender);
}
