/*
 * Declares an internal class with no members, holding no state or behaviour.
 */
namespace BridaZa.Stuff.Services {
    class IClientServerConnection {
    }
}
