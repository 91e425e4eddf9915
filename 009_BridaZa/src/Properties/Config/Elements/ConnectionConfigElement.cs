/*
 * Each property maps one attribute of the element. It reads and writes through the base indexer
 * under the same literal key that its ConfigurationProperty attribute declares. Every attribute is
 * optional and falls back to its DefaultValue when the file leaves it out. Copy builds a new
 * element by assigning each property in turn, so a property added here must also be added there,
 * or copies will carry its default instead of the loaded value.
 */
using System.Configuration;
using BridaZa.Stuff.Constans;
using BridaZa.Stuff.Services.Configs;

namespace BridaZa.Properties.Config.Elements;

/// <summary>
/// Database connection settings of the machine configuration: the local database (LocalDB) or a
/// remote server, chosen by LocalDB.
/// </summary>
public class ConnectionConfigElement : ConfigurationElement, IConnectionConfigElement
{
    /// <summary>
    /// The key string appears three times, in the attribute and in both accessors. All three must
    /// be changed together.
    /// </summary>
    [ConfigurationProperty("localdb", DefaultValue = true, IsRequired = false)]
    public bool LocalDB
    {
        // The unboxing cast is valid because System.Configuration converts the attribute text to
        // the property's declared bool type on load. A non-boolean value in the file fails there,
        // not here.
        get => (bool)base["localdb"];
        set => base["localdb"] = value;
    }

    /// <summary>
    /// Both defaults for this group come from ConfigConstants rather than literals, so changing the
    /// constant changes what an element without this attribute reports.
    /// </summary>
    [ConfigurationProperty("serverldb", DefaultValue = ConfigConstants.LOCALDB_DEFAULT_SERWER, IsRequired = false)]
    public string ServerLdb
    {
        get => (string)base["serverldb"];
        set => base["serverldb"] = value;
    }

    [ConfigurationProperty("attachdbfilenameldb", DefaultValue = ConfigConstants.LOCALDB_DEFAULT_FILE, IsRequired = false)]
    public string AttachDbFilenameLdb
    {
        get => (string)base["attachdbfilenameldb"];
        set => base["attachdbfilenameldb"] = value;
    }

    /// <summary>
    /// Empty by default, so no remote server is named until the file sets one.
    /// KKConnectionServerFinder trims this value and treats a leading "{id}" as a server id to
    /// discover, keeping any text after the brace.
    /// </summary>
    [ConfigurationProperty("serverrdb", DefaultValue = "", IsRequired = false)]
    public string ServerRdb
    {
        get => (string)base["serverrdb"];
        set => base["serverrdb"] = value;
    }

    /// <summary>
    /// Unlike the server and user values, which default to empty, the database name has a non-empty
    /// default.
    /// </summary>
    [ConfigurationProperty("databaserdb", DefaultValue = "bridaza", IsRequired = false)]
    public string DatabaseRdb
    {
        get => (string)base["databaserdb"];
        set => base["databaserdb"] = value;
    }

    [ConfigurationProperty("userrdb", DefaultValue = "", IsRequired = false)]
    public string UserRdb
    {
        get => (string)base["userrdb"];
        set => base["userrdb"] = value;
    }

    [ConfigurationProperty("integratedsecurity", DefaultValue = true, IsRequired = false)]
    public bool IntegratedSecurity
    {
        get => (bool)base["integratedsecurity"];
        set => base["integratedsecurity"] = value;
    }

    /// <summary>
    /// The three session values below are plain ints with defaults of 600, 60 and 5000. Only the
    /// retry value carries a stated unit.
    /// </summary>
    [ConfigurationProperty("connecttimeout", DefaultValue = 30, IsRequired = false)]
    public int ConnectTimeout
    {
        get => (int)base["connecttimeout"];
        // Setting a value changes only this element in memory. On a copy it never reaches any
        // file, because the copy belongs to no section.
        set => base["connecttimeout"] = value;
    }

    [ConfigurationProperty("dbconnectsessiontimeout", DefaultValue = 600, IsRequired = false)]
    public int DbConnectSessionTimeOut
    {
        get => (int)base["dbconnectsessiontimeout"];
        set => base["dbconnectsessiontimeout"] = value;
    }

    [ConfigurationProperty("dbconnectsessiontimeupdate", DefaultValue = 60, IsRequired = false)]
    public int DbConnectSessionTimeUpdate
    {
        get => (int)base["dbconnectsessiontimeupdate"];
        set => base["dbconnectsessiontimeupdate"] = value;
    }

    /// <summary>Milliseconds the session waits before it tries again to reach a server it lost.</summary>
    [ConfigurationProperty("dbconnectsessiontimetoretry", DefaultValue = 5000, IsRequired = false)]
    public int DbConnectSessionTimeToRetry
    {
        get => (int)base["dbconnectsessiontimetoretry"];
        set => base["dbconnectsessiontimetoretry"] = value;
    }

    /// <summary>
    /// A detached copy that belongs to no section.
    /// </summary>
    public IConnectionConfigElement Copy() => new ConnectionConfigElement
    {
        LocalDB = LocalDB,
        ServerLdb = ServerLdb,
        AttachDbFilenameLdb = AttachDbFilenameLdb,
        ServerRdb = ServerRdb,
        DatabaseRdb = DatabaseRdb,
        UserRdb = UserRdb,
        IntegratedSecurity = IntegratedSecurity,
        ConnectTimeout = ConnectTimeout,
        DbConnectSessionTimeOut = DbConnectSessionTimeOut,
        DbConnectSessionTimeUpdate = DbConnectSessionTimeUpdate,
        DbConnectSessionTimeToRetry = DbConnectSessionTimeToRetry
    };
}
