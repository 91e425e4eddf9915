using System;
using System.IO;
using BridaZa.Stuff.Features.Configuration;

namespace BridaZa.Properties.Config
{
    /// <summary>
    /// Folders and files of the program: the application data folder under ProgramData, the machine
    /// configuration (the default Machine.config or a file given at start) and the paths built from them.
    /// </summary>
    public class ConfigPaths : IConfigPaths
    {
        private const string PROGRAM_DATA_VARIABLE = "{ProgramData}";

        public string CompanyDataFolderPath { get; }
        public string ApplicationDataFolderPath { get; }
        public string BackupFolderPath => ApplicationDataFolderPath + ConfigConstants.BACKUP_PATH_SUFFIX;
        public string AppConfigPath { get; }
        public string MachineConfigPath { get; }
        public bool IsAlternativeConfigurationFile { get; }

        public ConfigPaths() : this(null) { }

        /// <param name="machineConfigPath">Machine configuration file; null or empty takes the default one.</param>
        public ConfigPaths(string machineConfigPath)
        {
            CompanyDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ConfigConstants.COMPANY_NAME);
            ApplicationDataFolderPath = Path.Combine(CompanyDataFolderPath, ConfigConstants.APPLICATION_NAME);
            AppConfigPath = Path.Combine(AppContext.BaseDirectory, ConfigConstants.CONFIG_FILENAME);
            string defaultMachineConfigPath = Path.Combine(ApplicationDataFolderPath, ConfigConstants.CONFIG_MACHINE_FILENAME);
            MachineConfigPath = string.IsNullOrWhiteSpace(machineConfigPath) ? defaultMachineConfigPath : Path.GetFullPath(machineConfigPath);
            IsAlternativeConfigurationFile = !string.Equals(MachineConfigPath, defaultMachineConfigPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The folder the log goes to (LogFile puts it in its "logs" subfolder, named after the program).
        /// </summary>
        public static string GetLogFileDirectory() => new ConfigPaths().ApplicationDataFolderPath;

        /// <summary>
        /// Creates the folder of the machine configuration file when it is missing; a folder that
        /// may not be created without administrator rights gives AdminRightsRequireException.
        /// </summary>
        public void CheckAndCreateFolders()
        {
            string folder = Path.GetDirectoryName(MachineConfigPath)!;
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new AdminRightsRequireException(folder, e);
            }
        }

        /// <summary>
        /// Replaces {ProgramData} with the application data folder and expands environment variables.
        /// </summary>
        public string ExpandSpecialVariables(string path)
        {
            if (path == null) return null;
            return Environment.ExpandEnvironmentVariables(path.Replace(PROGRAM_DATA_VARIABLE, ApplicationDataFolderPath));
        }

        public string GetExternalDocumentPath(string kind, string documentCode)
        {
            string file = Stuff.Constans.ConfigConstants.DOC_FILE_DEFAULT.Replace(Stuff.Constans.ConfigConstants.DOC_TYPE_PARAM_PART, documentCode).Replace(Stuff.Constans.ConfigConstants.DOC_KIND_PARAM_PART, kind);
            return ExpandSpecialVariables(ConfigConstants.DOC_DEFAULT_PATH + file);
        }
    }
}
