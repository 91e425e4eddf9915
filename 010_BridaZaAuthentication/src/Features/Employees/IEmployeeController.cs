/*
 * Controller contract for an employee window: the id of the shown data, the mode it was opened in
 * and the hosting BridaZaWindow.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Enums;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication.Features.Employees
{
    public interface IEmployeeController : IDockWindowProviderController
    {
        int IdData { get; }
        OpenModeEnum OpenMode { get; }

        IBridaZaWindow BridaZaWindow { get; }
    }
}
