/*
 * Declares a delegate type that takes an optional nullable bool and returns bool.
 */
namespace DalbeBex.Content.Windows
{
	/// <summary>
	/// Callers may omit the argument, which then passes null.
	/// </summary>
	public delegate bool InnerWindowMaximizedFun(bool? valueSet = null);
}
