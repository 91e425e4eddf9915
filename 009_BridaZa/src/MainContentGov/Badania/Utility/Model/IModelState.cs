/*
 * Read-only status text of a model.
 */
namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    interface IModelState
    {
        string Status { get; }
    }
}
