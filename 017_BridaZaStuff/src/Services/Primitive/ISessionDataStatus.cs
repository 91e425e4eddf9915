/*
 * A lock check result: its SessionDataStatusEnum state, a user name, and a message built for a
 * document type.
 */
using BridaZa.Stuff.Services.Session;

namespace BridaZa.Stuff.Services.Primitive
{
    public interface ISessionDataStatus
    {
        SessionDataStatusEnum Status { get; }
        string UserName { get; }
        string GetMessage(string dokumentType);
    }
}
