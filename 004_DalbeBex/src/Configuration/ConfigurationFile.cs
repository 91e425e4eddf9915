using System;
using System.Configuration;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace DalbeBex.Configuration
{
    /// <summary>
    /// Zasady działania:
    /// - Pliki konfiguracji firmy i oprogramowania znajdują się w następującym katalogu: C:\ProgramData\"nazwa firmy"\"nazwa aplikacji" (System.Environment.SpecialFolder.CommonApplicationData).
    /// - Pliki są tworzone wraz ze zmianą katalogu ((C:\ProgramData\"nazwa firmy", C:\ProgramData\"nazwa firmy"\"nazwa aplikacji").
    /// - Używa się z MSDN -> http://msdn.microsoft.com/en-us/library/system.environment.specialfolder(v=vs.90).aspx, Common application data directory. 
    ///   For example, on a Windows NT system, the Application Data directory may be C:\Documents and Settings\All Users\Application Data.
    ///   This member is equivalent to the CSIDL_COMMON_APPDATA constant in the Win32 SHGetFolderPath function.
    /// </summary>
    public class ConfigurationFile
    {
        #region Fields
        private const string companyName = "Solveno";
        private const string configFileName = "App.config";
        private const string machineConfigFileName = "Machine.config";
        #endregion


        #region . Methode .
        //'Selects the name and field mapping based on whether it will read from the App.config or Machine.config file. 
        private readonly string aplicationName;
        private readonly string applicationDataFolderPath;
        private readonly string companyDataFolderPath;

        /// <summary>
        /// Files live under the common application data folder, company folder, then application
        /// name; both App.config and Machine.config are mapped there.
        /// </summary>
        public ConfigurationFile(string aplicationName)
        {
            this.aplicationName = aplicationName;

            companyDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), companyName);
            applicationDataFolderPath = Path.Combine(companyDataFolderPath, this.aplicationName);

            //'ExeConfigurationFileMap supports the opening of configuration files from arbitrary file paths
            var appConfig = Path.Combine(applicationDataFolderPath, configFileName);
            var machineConfig = Path.Combine(applicationDataFolderPath, machineConfigFileName);
            // The map is static, so creating a second instance replaces the paths used by every
            // instance.
            _configurationMap = new ExeConfigurationFileMap { ExeConfigFilename = appConfig, MachineConfigFilename = machineConfig };
        }
        #endregion

        #region . Otwieranie konfiguracji .

        //'System binding to configuration file to read configuration
        public System.Configuration.Configuration OpenConfiguration()
        {
            //'Check that directory data exists and creates it if not
            //' sprawdż, czy katalogach danych istnieje i tworzy go, jeśli nie
            CreateFoldersIfNessesary(true);

            // FileInfo does not require the file to exist; Length is read only when File.Exists
            // has already passed.
            var fileInfo = new FileInfo(_configurationMap.MachineConfigFilename);

            // An empty or missing file cannot be opened as configuration, so a minimal one is
            // written first.
            if (!File.Exists(_configurationMap.MachineConfigFilename) || fileInfo.Length <= 0)
            {
                CreateEmptyConfigurationFile(_configurationMap.MachineConfigFilename);
            }

            // Opened as the machine level through the mapped file, not the executable's own
            // configuration.
            return ConfigurationManager.OpenMappedMachineConfiguration(_configurationMap);
        }
        //'
        //'Creates an empty configuration file if the file does not exist. 
        //'Calling pattern causes an exception is not able to read the configuration file if it is empty or non-existent. 
        private static void CreateEmptyConfigurationFile(string configPath)
        {
            var sb = new StringBuilder();
            sb.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
            sb.AppendLine("<configuration>");
            // Sets the protected-data provider with machine-level protection, so encrypted
            // sections can be read by any account on the machine.
            sb.AppendLine("<configProtectedData defaultProvider=\"DpapiProtectedConfigurationProvider\">");
            sb.AppendLine("<providers><clear/><remove name=\"DpapiProtectedConfigurationProvider\" />");
            sb.AppendLine("<add useMachineProtection=\"true\" keyEntropy=\"\" name=\"DpapiProtectedConfigurationProvider\" type=\"System.Configuration.DpapiProtectedConfigurationProvider, System.Configuration, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a\" />");
            sb.AppendLine("</providers>");
            sb.AppendLine("</configProtectedData>");
            sb.AppendLine("</configuration>");
            File.WriteAllText(configPath, sb.ToString());
        }
        //'Set up directory structure if it is not present
        //'Kofiguruje strukturę katalogów, jeśli nie jest obecna
        private void CreateFoldersIfNessesary(bool allUsers)
        {
            // Despite the variable name this is the built-in Users group.
            var everyone = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            bool isModified;

            // Folders and permissions are set up only the first time; after that no administrator
            // right is needed.
            if (Directory.Exists(applicationDataFolderPath) == false)
            {
                // Zabezpieczenie w razie niespełnienie warunków istnienia pliku konfiguracyjnego.
                if (HasAdministratorRole() == false)
                    throw new FileLoadException("ConfigurationInitializer: Privileges Exception: Run Application as Administrator");

                if (Directory.Exists(companyDataFolderPath) == false)
                {
                    //'Create the configuration data folder and give modify permission to the users role
                    var di = Directory.CreateDirectory(companyDataFolderPath);

                    var dSecurity = di.GetAccessControl();
                    // The company folder itself gets Modify for Users, without inheritance.
                    var rule = new FileSystemAccessRule(everyone, FileSystemRights.Modify, AccessControlType.Allow);
                    dSecurity.ModifyAccessRule(AccessControlModification.Add, rule, out isModified);
                    di.SetAccessControl(dSecurity);
                }

                var ai = Directory.CreateDirectory(applicationDataFolderPath);
                if (allUsers)
                {
                    var aSecurity = ai.GetAccessControl();
                    var rule2 = new FileSystemAccessRule(everyone, FileSystemRights.Modify,
                      InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                      PropagationFlags.InheritOnly,
                      AccessControlType.Allow);
                    aSecurity.ModifyAccessRule(AccessControlModification.Add, rule2, out isModified);
                    ai.SetAccessControl(aSecurity);
                }
            }
        }

        /// <summary>
        /// Zwraca ściażkę do ustawień programu.
        /// </summary>
        /// <returns></returns>
        public string GetApplicationDataFolderPath()
        {
            return applicationDataFolderPath;
        }

        #endregion



        private static ExeConfigurationFileMap _configurationMap;


        /// <summary>
        /// Sprawdza na rolę administratora.
        /// </summary>
        /// <returns></returns>
        private bool HasAdministratorRole()
        {
            var principalToCheck = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principalToCheck.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
