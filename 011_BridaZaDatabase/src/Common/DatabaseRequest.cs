/*
 * String keys for two backup requests: whether one is needed, and create one.
 */
namespace BridaZa.Database.Common
{
    public static class DatabaseRequest
    {
        public const string NEED_CREATE_BACKUP = "DatabaseNeedCreateBackup";

        public const string CREATE_BACKUP = "DatabaseCreateBackup";
    }
}
