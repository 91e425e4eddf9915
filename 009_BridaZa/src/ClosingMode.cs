/*
 * Closing modes; None is zero, so it is the default value.
 */
namespace BridaZa
{
    internal enum ClosingMode
    {
        None = 0,
        LogOut,
        Close
    }
}
