/*
 * A factory that creates a new database use on each call.
 */
namespace BridaZa.Stuff.Database
{
    public interface IDatabaseUseFactory
    {
        IDatabaseUse Use();
    }
}
