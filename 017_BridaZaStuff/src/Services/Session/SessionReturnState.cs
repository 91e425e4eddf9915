/*
 * Session creation results: OK at 0 and three failure codes fixed explicitly at 1 to 3.
 */
namespace BridaZa.Stuff.Services.Session
{
    public enum SessionReturnState
    {
        OK = 0,
        IsNotAuthenticated = 1,
        NotCreateSessionId = 2,
        ErrorSessionCreate = 3
    }
}
