/*
 * Combines several DalbeBex dock-window interfaces with INotifyPropertyChanged into one controller
 * contract, and adds a request-service factory and a session service. A class implementing it must
 * satisfy every one of the inherited interfaces. Code that needs those two services can then
 * depend on this single type and not on the separate interfaces.
 */
using BridaZa.Stuff.Services;
using System.ComponentModel;

namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IDockWindowProviderController : DalbeBex.Content.DockWindows.Interface.IDockWindowController,
                                                            INotifyPropertyChanged,
                                                            DalbeBex.Content.DockWindows.Interface.IControlCommand,
                                                            DalbeBex.Content.DockWindows.Interface.IControl,
                                                            DalbeBex.Content.DockWindows.Interface.IDockWindowWithInnerWindow,
                                                            DalbeBex.Content.DockWindows.Interface.IDockWindowWithInnerWindowCloseInnerWindow
    {
        IRequestServiceFactory RequestServiceFactory { get; }
        ISessionService SessionService { get; }
    }
}
