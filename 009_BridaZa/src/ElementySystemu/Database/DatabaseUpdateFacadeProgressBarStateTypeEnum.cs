/*
 * Four states; None comes first, so a default (zero) value is None.
 */
namespace BridaZa.ElementySystemu.Database
{
    internal enum DatabaseUpdateFacadeProgressBarStateTypeEnum
    {
        None,
        Updating,
        Error,
        Complete
    }
}
