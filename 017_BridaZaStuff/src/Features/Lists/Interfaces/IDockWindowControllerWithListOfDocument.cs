/*
 * A dock-window controller for a document list, identified by a data id.
 */
namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IDockWindowControllerWithListOfDocument : IDockWindowProviderController
    {
        int IdData { get; set; }
        string Title { get; }
    }
}
