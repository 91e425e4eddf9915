/*
 * Exposes the Type string of an activity history entry's data register.
 */
namespace BridaZa.Stuff.Services.Activity
{
    public interface IActivityDataRegister
    {
        string Type { get; }
    }
}
