using System;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    /// <summary>
    /// Thrown by a migration step of a database older than version 70, which this program can't
    /// perform.
    /// </summary>
    public class UpdateMigrationNotAvailableException : NotSupportedException
    {
        public UpdateMigrationNotAvailableException(int fromVersion)
            : base($"Aktualizacja bazy danych z wersji {fromVersion} nie jest dostępna w tym programie.")
        {
        }
    }
}
