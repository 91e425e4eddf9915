/*
 * Declares an interface whose implementers supply two parameterless, void activation and
 * deactivation callbacks.
 */
namespace DalbeBex.Content.Windows.Interface
{
	public interface IDockWindowContentEvent
	{
		void OnContentActivate();
		void OnContentDeactivate();
	}
}
