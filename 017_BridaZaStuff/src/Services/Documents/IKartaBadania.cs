/*
 * Pairs a DocumentOpenStatus flag set, exposed as IsReadOnly, with its IKDocument Dokument.
 */
using BridaZa.Stuff.General.Documents;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IKartaBadania
    {
        DocumentOpenStatus IsReadOnly { get; }
        IKDocument Dokument { get; }
    }
}
