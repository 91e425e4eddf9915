/*
 * Extends IListElement with a settable, nullable Id_UserProtected integer.
 */
namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IListProtectDocumentElement : IListElement
    {
        int? Id_UserProtected { get; set; }
    }
}
