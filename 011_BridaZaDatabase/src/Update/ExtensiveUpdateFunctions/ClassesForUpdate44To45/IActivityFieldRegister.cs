/*
 * Internal contract exposing a read-only ColumnName string.
 */
namespace BridaZa.Database.Update.ExtensiveUpdateFunctions.ClassesForUpdate44To45
{
    interface IActivityFieldRegister
    {
        string ColumnName
        {
            get;
        }

    }
}
