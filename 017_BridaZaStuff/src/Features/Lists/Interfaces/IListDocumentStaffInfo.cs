/*
 * Contract exposing a single read-only integer IdStaff.
 */
namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IListDocumentStaffInfo
    {
        int IdStaff { get; }
    }
}
