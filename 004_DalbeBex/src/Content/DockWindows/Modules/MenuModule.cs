/*
 * A dock-window module whose Initialize and Refresh both do nothing.
 */
using DalbeBex.Content.DockWindows.Interface;
using Prism.Mvvm;

namespace DalbeBex.Content.DockWindows.Modules
{
	public class MenuModule : BindableBase, IDockWindowModule
	{
		public void Initialize()
		{
		}

		public void Refresh()
		{
		}
	}
}
