/*
 * A document-list dock controller that also exposes a database provider.
 */
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Stuff.Database;
public interface IDatabaseForController: IDockWindowControllerWithListOfDocument
{
    IDatabaseProvider DatabaseProvider { get; }
}
