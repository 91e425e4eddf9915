/*
 * Constants for database version checks, the LocalDB server name prefix, and the backup reminder
 * default, which equals its maximum of 14.
 */
namespace BridaZa.Database.Common
{
    public static class DatabaseConstants
    {
        public const int APP_REQUIRE_VERSION = 100;
        public const int BACKUP_REMINDER_DAYS_DEFAULT = 14;
        public const int MIN_DB_VERSION_CAN_UPDATE = 2;
        public const string LOCALDB_SERVER_PREFIX = @"(LocalDB)\";
        
        public const int BACKUP_REMINDER_DAYS_MAX = 14;

        public const int BACKUP_REMINDER_DAYS_MIN = 1;
    }
}
