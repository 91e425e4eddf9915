using BridaZa.Properties.Config;
using BridaZa.Properties.Config.Elements;

namespace BridaZa.MainContentGov.Ustawienia
{
    /// <summary>
    /// wspólny kontrakt dla konfiguracji użytkownika na poziomie Machine.Config, App.config i użytkownika
    /// </summary>
    interface IUserBaseConfig
    {
        /// <summary>
        /// Shared by the Machine.config, App.config and user levels.
        /// </summary>
        IBridaZaConfig KKConfig { get; }

        ConnectionConfigElement ConnConfig { get; }
    
    }
}
