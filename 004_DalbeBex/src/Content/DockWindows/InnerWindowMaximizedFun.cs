/*
 * Delegate taking an optional nullable bool, null by default, and returning a bool.
 */
namespace DalbeBex.Content.DockWindows;

public delegate bool InnerWindowMaximizedFun(bool? valueSet = null);
