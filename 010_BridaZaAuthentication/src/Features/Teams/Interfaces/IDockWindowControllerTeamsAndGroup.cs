/*
 * Controller contract for a teams-and-groups window: a settable data id and the hosting
 * BridaZaWindow.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication.Features.Teams.Interfaces
{
    public interface IDockWindowControllerTeamsAndGroup : IDockWindowProviderController
    {
        int IdData { get; set; }

        IBridaZaWindow BridaZaWindow { get; }
    }
}
