/*
 * Declares an internal class with no members or behaviour.
 */
namespace DalbeBex.Content.DockWindows.Pages
{
	class PagePleaseWaitMV
	{
	}
}
