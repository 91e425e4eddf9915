/*
 * Supplies the folder and file paths for configuration, data and backups. It also builds external
 * document paths from a kind and a document code.
 */
namespace BridaZa.Stuff.Features.Configuration
{
    public interface IConfigPaths
    {
        string CompanyDataFolderPath { get; }
        string ApplicationDataFolderPath { get; }
        string BackupFolderPath { get; }
        string AppConfigPath { get; }
        string MachineConfigPath { get; }
        bool IsAlternativeConfigurationFile { get; }
        string GetExternalDocumentPath(string kind, string documentCode);
    }
}
