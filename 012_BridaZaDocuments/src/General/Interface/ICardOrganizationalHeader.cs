using BridaZa.Documents.ViewModels.Components;

namespace BridaZa.Documents.General.Interface
{
    /// <summary>
    /// A card whose header shows the organisational unit, place and date of the document.
    /// </summary>
    public interface ICardOrganizationalHeader
    {
        DocumentHeaderViewModel DocumentHeaderViewModel { get; }
    }
}
