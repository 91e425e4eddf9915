/*
 * Editable machine configuration: extends the read-only IMachineConfig with the concrete
 * configuration element classes, plus Load and Save for the configuration file.
 */
using System.Configuration;
using System.Data.SqlClient;
using BridaZa.Properties.Config.Elements;

namespace BridaZa.Properties.Config
{
    public interface IEditableMachineConfig : IMachineConfig
    {
        /// <summary>
        /// Concrete counterparts of the interface-typed elements inherited from IMachineConfig.
        /// </summary>
        ConnectionConfigElement ConnectionConfiguration { get; }
        ProtectedConfigElement ProtectedConfiguration { get; }
        InstallationConfigElement InstallationConfiguration { get; }
        WebserviceConfigElement WebserviceConfiguration { get; }

        /// <summary>
        /// Wczytaj plik konfiguracyjny
        /// </summary>
        /// <param name="repareBrokenSections">Repair broken sections</param>
        bool Load(bool repareBrokenSections = true);  
     
        /// <summary>
        /// Zapisze plik konfiguracyjny
        /// </summary>
        void Save();      
    }
}
