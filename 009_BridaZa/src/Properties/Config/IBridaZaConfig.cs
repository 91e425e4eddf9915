/*
 * Application-wide configuration contract: file paths, the language dictionary, the log, the
 * connection string factory, the database facade and the request service factory, plus the four
 * configuration elements for connection, protection, installation and web service. The remaining
 * string properties give web page and web service addresses, and GetWSUriPortalAccess returns a
 * portal access address for a given application ID and key. It repeats IMachineConfig's members
 * without inheriting it, so a class implementing both interfaces satisfies each pair with one
 * public member.
 */
using BridaZa.Properties.Config.Elements;
using System.Data.SqlClient;
using DalbeBex.Language;
using DalbeBex.Diagnostic;
using BridaZa.Database.Main;
using BridaZa.Database.Connection;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;

namespace BridaZa.Properties.Config
{
    public interface IBridaZaConfig
    {        
        ConfigPaths Paths { get; }
        ILanguageDict LanguageDict { get; }
        ILogFile Log { get; }
        IConnectionStringFactory ConnectionStringFactory { get; }
        IDatabaseFacade DatabaseFacade { get; }
        IRequestServiceFactory RequestServiceFactory { get; }

        IConnectionConfigElement ConnectionConfig { get; }
        IProtectedConfigElement ProtectedConfig { get; }
        IInstallationConfigElement InstallationConfig { get; }
        IWebserviceConfigElement WebserviceConfig { get; }

        string WebPageBridaZa { get; }
        string WebPageBridaZaDownload  { get; }
        string WebPageBridaZaProgramyTerapii { get;  }
        string WebPageBridaZaTraining { get;  }
        string WebPageBridaZaHelp { get; }
        string WebPageBridaZaVersionHistory { get; }
        string WebPageBridaZaWsAccessRecoveryPassword { get; }
        string WebPageBridaZaWsAccessRecoveryPasswordVerification { get; }
        string WebPageBridaZaWsAccessRecoveryUserName { get; }
        string WebPageBridaZaWsLicord { get; }
        string WebPageBridaZaWsOrder { get; }
        string WebPageBridaZaWsPriceList { get; }
        string WebPageBridaZaWsPrivacyPolicy { get; }
        string WebPageBridaZaWsTerms { get; }
        string WSUriAuthApp { get; }
        string WSUriCheckUpdate { get; }
        string WSUriPortalAccess { get; }
        string GetWSUriPortalAccess(string appId, string appKey);
        string GetLocalDBFilename();
    }
}
