/*
 * Gathers the application's configuration behind one object. Section elements, paths and web
 * addresses are read through to the wrapped machine configuration on every access. The database
 * facade and the request service factory are built on first use and then cached, and the factory
 * needs the facade first. The facade's connection values come from the connection and protected
 * elements. A server address found by the server finder can replace the configured one.
 */
using BridaZa.Database.Connection;
using BridaZa.Database.Main;
using BridaZa.Properties.Config.Elements;
using BridaZa.Stuff.Features.Configuration;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using DalbeBex.Language;
using DalbeBex.Diagnostic;
using System.Security;

namespace BridaZa.Properties.Config;

public class BridaZaConfig : IBridaZaConfig
{
    internal IMachineConfig MachineConfig { get; }
    public KKConnectionServerFinder ConnectionServerFinder { get; }

    private IDatabaseFacade? _databaseFacade;
    private IRequestServiceFactory? _requestServiceFactory;

    public ConfigPaths Paths => MachineConfig.Paths;
    public ILanguageDict LanguageDict => DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance;
    public ILogFile Log => DalbeBex.Diagnostic.LogFile.Instance;
    public IConnectionConfigElement ConnectionConfig => MachineConfig.ConnectionConfig;
    public IProtectedConfigElement ProtectedConfig => MachineConfig.ProtectedConfig;
    public IInstallationConfigElement InstallationConfig => MachineConfig.InstallationConfig;
    public IWebserviceConfigElement WebserviceConfig => MachineConfig.WebserviceConfig;
    public IConnectionStringFactory ConnectionStringFactory => DatabaseFacade.ConnectionStringFactory;
    /// <summary>
    /// Built on first access and then kept. Connection values are captured at that moment, so later
    /// edits to ConnectionConfig or ProtectedConfig do not reach this cached facade.
    /// </summary>
    public IDatabaseFacade DatabaseFacade => _databaseFacade ??= PrepareDatabaseFacade();
    /// <summary>
    /// Also cached after first access; creating it forces DatabaseFacade to be built first.
    /// </summary>
    public IRequestServiceFactory RequestServiceFactory => _requestServiceFactory ??= PrepareRequestServiceFactory();

    /// <summary>
    /// Every WebPageBridaZaWs address below is built from this one, so the test-domain switch moves
    /// all of them together.
    /// </summary>
    public string WebPageBridaZa => MachineConfig.WebserviceConfig.WSUseTestDomain ? "https://test.app.portal.example" : "https://app.portal.example";
    /// <summary>
    /// Static and independent of the loaded configuration: the caller picks the domain through the
    /// argument, which defaults to the non-test address.
    /// </summary>
    public static string GetWebPageBridaZaAPI(bool testDomain = false) => testDomain ? "https://test.api.app.portal.example" : "https://api.app.portal.example";
    public string WebPageBridaZaWsOrder => WebPageBridaZa + "/wskk/lic/order";
    public string WebPageBridaZaWsLicord => WebPageBridaZa + "/wskk/lic/licord";
    public string WebPageBridaZaWsAccessRecoveryPassword => WebPageBridaZa + "/wskk/accessrecovery/password";
    public string WebPageBridaZaWsAccessRecoveryPasswordVerification => WebPageBridaZa + "/wskk/accessrecovery/password/verification";
    public string WebPageBridaZaWsAccessRecoveryUserName => WebPageBridaZa + "/wskk/accessrecovery/username";
    public string WebPageBridaZaWsTerms => WebPageBridaZa + "/regulamin";
    public string WebPageBridaZaWsPrivacyPolicy => WebPageBridaZa + "/polityka-prywatnosci";
    public string WebPageBridaZaWsPriceList => WebPageBridaZa + "/wskk/lic/pricelist";
    public string WebPageBridaZaProgramyTerapii => WebPageBridaZa + "/pt/";
    public string WebPageBridaZaDownload => WebPageBridaZa + "/pobierz";
    public string WebPageBridaZaVersionHistory => WebPageBridaZa + "/page/historia-wersji";
    /// <summary>
    /// These two addresses are fixed and do not follow WSUseTestDomain.
    /// </summary>
    public string WebPageBridaZaTraining => "https://portal.example/r/szkolenia-";
    public string WebPageBridaZaHelp => "https://portal.example/index.php/faq/";

    public string WSUriAuthApp => WebPageBridaZa + "/wskk/auapp";
    /// <summary>
    /// Format template with two positional placeholders, filled by GetWSUriPortalAccess.
    /// </summary>
    public string WSUriPortalAccess => WebPageBridaZa + "/ca/app/{0}/{1}";
    public string WSUriCheckUpdate => WebPageBridaZa + "/wskk/checkup";

    /// <summary>
    /// Fills the template in order, e.g. appId "a" and appKey "b" give the base address followed by
    /// /ca/app/a/b.
    /// </summary>
    public string GetWSUriPortalAccess(string appId, string appKey) => string.Format(WSUriPortalAccess, appId, appKey);

    /// <summary>
    /// Expands special variables in the configured local database path through Paths, anew on each
    /// call.
    /// </summary>
    public string GetLocalDBFilename() => Paths.ExpandSpecialVariables(ConnectionConfig.AttachDbFilenameLdb);

    /// <summary>
    /// Combines the connection element values, the protected password and the expanded local
    /// database file name into one value object.
    /// </summary>
    public static ConnectionProperties GetConnectionParameters(BridaZaConfig kkConfig)
    {
        IConnectionConfigElement ccE = kkConfig.ConnectionConfig;

        string serverRdb = ccE.ServerRdb;
        // When connecting by server id, the finder's check runs before its found address replaces
        // the configured ServerRdb, and the null-forgiving read relies on that check.
        if (kkConfig.ConnectionServerFinder.IsConnectionByServerId)
        {
            kkConfig.ConnectionServerFinder.CheckServerFoundAndFreeze();
            serverRdb = kkConfig.ConnectionServerFinder.FoundSQLServerAddress!;
        }

        return new ConnectionProperties(
            ccE.LocalDB, serverRdb, ccE.DatabaseRdb,
            ccE.IntegratedSecurity, ccE.UserRdb, kkConfig.ProtectedConfig.PasswordRdb, ccE.ConnectTimeout,
            ccE.DbConnectSessionTimeOut, ccE.ServerLdb, kkConfig.GetLocalDBFilename()
        );
    }

    private IDatabaseFacade PrepareDatabaseFacade()
    {
        IConnectionStringFactory connectionStringFactory = new ConnectionStringFactory(GetConnectionParameters(this));
        return new DatabaseFacade(connectionStringFactory, Paths, Log);
    }

    /// <summary>
    /// The connection string is computed once and handed over as a string, so the factory keeps it
    /// regardless of later configuration changes.
    /// </summary>
    private IRequestServiceFactory PrepareRequestServiceFactory()
    {
        // Uses the Normal (default) connection string type only.
        string connString = DatabaseFacade.ConnectionStringFactory.GetConnectionString(ConnectionStringType.Normal);
        return new Database.Requests.RequestServiceFactory(connString);
    }

    /// <summary>
    /// Only stores both dependencies; nothing is opened or connected until a lazy property is read.
    /// </summary>
    public BridaZaConfig(IMachineConfig machineConfig, KKConnectionServerFinder connectionServerFinder)
    {
        MachineConfig = machineConfig;
        ConnectionServerFinder = connectionServerFinder;
    }
}
