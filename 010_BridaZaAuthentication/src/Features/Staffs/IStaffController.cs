/*
 * Extends the dock-window controller contract with a database connection provider and session
 * service for staff-related features.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication.Features.Staffs
{
    public interface IStaffController : IDockWindowController
    {
        IConnectionProvider ConnectionProvider { get; }

        ISessionService SessionService { get; }
    }
}
