/*
 * The handler signature for events that carry ErrorMessageEventArgs.
 */
namespace BridaZa.Stuff.Exceptions
{
    public delegate void ErrorMessageEventHandler(object sender, ErrorMessageEventArgs e);
}
