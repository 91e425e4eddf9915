/*
 * Negative process exit codes, each distinct, for configuration, framework, database and session
 * failures.
 */
namespace BridaZa.Launcher
{
    public static class SystemExitCode
    {
        public const int ConfigurationFileError = -10;
        public const int BadFramework = -101;
        public const int CannotConnectDB = -102;
        public const int SessionBroken = -110; 
    }
}
