/*
 * Takes an optional nullable bool, which is null when omitted, and returns a bool.
 */
namespace BridaZa.MainContentGov
{
    public delegate bool InnerWindowMaximizedFun(bool? valueSet = null);
}
