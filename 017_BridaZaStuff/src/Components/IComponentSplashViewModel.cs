/*
 * A splash view model contract: window styling plus a readable status text.
 */
using BridaZa.Stuff.Windows;

namespace BridaZa.Stuff.Components
{
	public interface IComponentSplashViewModel : IWindowStyle
	{
		string StatusDescription { get; }
	}
}
