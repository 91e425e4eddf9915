/*
 * Names one column in an activity history entry's list of field registers.
 */
namespace BridaZa.Stuff.Services.Activity
{
    public interface IActivityFieldRegister
    {
        string ColumnName { get; }
    }
}
