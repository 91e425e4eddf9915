/*
 * Gives a document action button its default Prism DelegateCommand.
 */
using Prism.Commands;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IDocumentActionButtonActions
    {
        DelegateCommand DefaultCommand { get; }
    }
}
