/*
 * Reads and writes a machine-level configuration file that holds four custom sections, one of them
 * encrypted with the DPAPI provider. Load opens the file, creating an empty one if needed, and
 * reads each section. Sections that fail or have the wrong type are removed and recreated, and
 * Load reports whether the file needs saving. Save encrypts the protected section and writes
 * changes; if that fails or leaves an empty file, it rebuilds the file through a temporary
 * instance and copies the current elements into it. Section type attributes are rewritten to a
 * zero version and a null public key token before opening and after saving.
 */
using System;
using System.IO;
using System.Configuration;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using BridaZa.Properties.Config.Elements;
using BridaZa.Stuff.Services.Configs;
using System.Xml.Linq;
using System.Xml;
using System.Security;

namespace BridaZa.Properties.Config;

public class MachineConfig : IEditableMachineConfig
{
    IConnectionConfigElement IMachineConfig.ConnectionConfig => ConnectionConfiguration;
    IProtectedConfigElement IMachineConfig.ProtectedConfig => ProtectedConfiguration;
    IInstallationConfigElement IMachineConfig.InstallationConfig => InstallationConfiguration;
    IWebserviceConfigElement IMachineConfig.WebserviceConfig => WebserviceConfiguration;

    public ConfigPaths Paths { get; }

    /// <summary>
    /// These four are null until Load has run and are replaced with new objects on every Load.
    /// </summary>
    public ConnectionConfigElement ConnectionConfiguration { get; private set; } = null!;
    public ProtectedConfigElement ProtectedConfiguration { get; private set; } = null!;
    public InstallationConfigElement InstallationConfiguration { get; private set; } = null!;
    public WebserviceConfigElement WebserviceConfiguration { get; private set; } = null!;

    private const string DpapiProtConPro = "DpapiProtectedConfigurationProvider";
    private const string ProtectedSectionName = "proSection";

    private ExeConfigurationFileMap _configurationMap;
    private Configuration? _config;

    /// <summary>
    /// Kiedy zapis konfiguracji standardowym mechanizmem System.Configuration nie powiedzie 
    /// się, następuje próba ręcznego zapisu z utworzeniem nowego pliku i skopiowania nastaw.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal bool StandardSaveFailed = false;

    /// <summary>
    /// Set only on the temporary instance built by ResetFileAndSaveFromClonedConfig, so its Save
    /// lets exceptions propagate instead of rebuilding again.
    /// </summary>
    private bool _isClonedForSave;

    public MachineConfig(ConfigPaths paths)
    {
        Paths = paths;
        // Both file names are mapped, but only the machine file is opened, read and written by
        // this class.
        _configurationMap = new ExeConfigurationFileMap { ExeConfigFilename = Paths.AppConfigPath, MachineConfigFilename = Paths.MachineConfigPath };
    }

    /// <param name="repareBrokenSections">Jeżeli podczas wczytywania wystąpiły problemy z odzyskaniem zawartości sekcji, 
    /// typowo zgłaszany błąd XmlException, gdy odzyskiwanie kończy się fiaskiem i reparacja ma być podjęta, sekcja jest eliminowana, a następnie tworzona jest nowa pusta, gdzie wartości domyślne zostaną odczytane z arkuszy stylu temu powiązanych.</param>
    /// <returns>true jeżeli musi zostać dokonany zapis konfiguracji do pliku, false jeżeli jest jeszcze spójna</returns>
    public bool Load(bool repareBrokenSections = true)
    {
        // All state is cleared first, so if opening or reading throws, the section properties stay
        // null rather than pointing at the previous file's objects.
        _config = null;
        ConnectionConfiguration = null!;
        ProtectedConfiguration = null!;
        InstallationConfiguration = null!;
        WebserviceConfiguration = null!;

        Paths.CheckAndCreateFolders();
        bool fileIsNew = OpenConfiguration();
        // True when any section had to be created or the file itself was new. The caller must then
        // Save, because Load never writes the added sections.
        return CheckAndInitConfigurationSections(repareBrokenSections) | fileIsNew;
    }

    private bool OpenConfiguration()
    {
        bool fileIsNew = false;

        FileInfo fi = new FileInfo(_configurationMap.MachineConfigFilename);
        // A missing or zero-length file is replaced with an empty configuration root. An existing
        // file has its section type attributes normalized before the configuration system parses
        // them.
        if (!fi.Exists || fi.Length == 0)
        {
            CreateEmptyConfigurationFile(_configurationMap.MachineConfigFilename);
            fileIsNew = true;
        }
        else
        {
            RemoveVersionAndPublicTokenKeyFromConfigSections(_configurationMap.MachineConfigFilename);
        }

        _config = ConfigurationManager.OpenMappedMachineConfiguration(_configurationMap);

        return fileIsNew;
    }

    /// <summary>
    /// The protection provider is checked before any section is read. Each of the four sections
    /// then follows one pattern: read it and keep its element if the type matches. Otherwise it is
    /// removed when repairing, or an exception is thrown. A new default section is created when
    /// none remains, and every creation sets the returned flag.
    /// </summary>
    private bool CheckAndInitConfigurationSections(bool repareBrokenSections)
    {
        bool updateFile = false;

        // sekcja connectionSection, sekcja konfiguracji połączenia z bazą danych

        CheckAndCorrectProtectedConfigurationProvider();

        ConfigurationSection? cs = ReadOrRemoveSection("connectionSection", repareBrokenSections);
        if (cs is not null)
        {
            if (cs is BridaZaConfiguration.ConnectionSection ccS)
            {
                ConnectionConfiguration = ccS.ConnectionConfigElement;
            }
            else if (repareBrokenSections)
            {
                _config!.Sections.Remove("connectionSection");
                cs = null;
            }
            else throw new MachineConfigException("Nieprawidłowy plik konfiguracyjny, nieprawidłowa sekcja connectionSection");
        }

        if (cs is null)
        {
            BridaZaConfiguration.ConnectionSection cs2 = new BridaZaConfiguration.ConnectionSection();
            _config!.Sections.Add("connectionSection", cs2);
            updateFile = true;

            ConnectionConfiguration = cs2.ConnectionConfigElement;
        }

        // sekcja proSection, sekcja chroniona

        ConfigurationSection? ps;
        // If reading the encrypted section throws, the provider list is overwritten and the read
        // is retried once. A second failure removes the section so a new one is created below.
        // This happens whatever repareBrokenSections says.
        try
        {
            ps = _config!.Sections["proSection"];
        }
        catch (ConfigurationErrorsException)
        {
            OverwriteProtectedConfigurationProvider();
            ps = null;
        }

        // A section that is simply absent also gets this second read, which returns null again.
        if (ps is null)
        {
            try
            {
                ps = _config!.Sections["proSection"];
            }
            catch (ConfigurationErrorsException)
            {
                _config!.Sections.Remove("proSection");
                ps = null;
            }
        }

        if (ps is not null)
        {
            if (ps is BridaZaConfiguration.ProtectedSection pS)
            {
                ProtectedConfiguration = pS.ProtectedConfigElement;
            }
            else if (repareBrokenSections)
            {
                _config!.Sections.Remove("proSection");
                ps = null;
            }
            else throw new MachineConfigException("Nieprawidłowy plik konfiguracyjny, nieprawidłowa sekcja proSection");
        }

        if (ps is null)
        {
            BridaZaConfiguration.ProtectedSection pS2 = new BridaZaConfiguration.ProtectedSection();
            _config!.Sections.Add("proSection", pS2);
            // A new protected section is encrypted before it is first written.
            ProtectCustomSection(pS2);
            updateFile = true;

            ProtectedConfiguration = pS2.ProtectedConfigElement;
        }

        // sekcja instSection, sekcja instalacji

        ConfigurationSection? ins = ReadOrRemoveSection("instSection", repareBrokenSections);
        if (ins is not null)
        {
            if (ins is BridaZaConfiguration.InstallationSection insS)
            {
                InstallationConfiguration = insS.InstallationConfigElement;
            }
            else if (repareBrokenSections)
            {
                _config!.Sections.Remove("instSection");
                ins = null;
            }
            else throw new MachineConfigException("Nieprawidłowy plik konfiguracyjny, nieprawidłowa sekcja instSection");
        }

        if (ins is null)
        {
            BridaZaConfiguration.InstallationSection insS2 = new BridaZaConfiguration.InstallationSection();
            _config!.Sections.Add("instSection", insS2);
            updateFile = true;

            InstallationConfiguration = insS2.InstallationConfigElement;
        }

        // Ustawienia dla Web Service

        ConfigurationSection? ws = ReadOrRemoveSection("wsElement", repareBrokenSections);
        if (ws is not null)
        {
            if (ws is BridaZaConfiguration.WebserviceSection wS)
            {
                WebserviceConfiguration = wS.WebserviceConfigElement;
            }
            else if (repareBrokenSections)
            {
                _config!.Sections.Remove("wsElement");
                ws = null;
            }
            else throw new MachineConfigException("Nieprawidłowy plik konfiguracyjny, nieprawidłowa sekcja wsElement");
        }

        if (ws is null)
        {
            BridaZaConfiguration.WebserviceSection ws2 = new BridaZaConfiguration.WebserviceSection();
            _config!.Sections.Add("wsElement", ws2);
            updateFile = true;

            WebserviceConfiguration = ws2.WebserviceConfigElement;
        }

        return updateFile;
    }

    /// <summary>
    /// Returns null both when the section is absent and when reading failed and the section was
    /// removed; with catchError false the error propagates unchanged.
    /// </summary>
    private ConfigurationSection? ReadOrRemoveSection(string sectionName, bool catchError)
    {
        ConfigurationSection? section = null;
        try
        {
            section = _config!.Sections[sectionName];
        }
        catch (ConfigurationErrorsException)
        {
            if (!catchError) throw;
            _config!.Sections.Remove(sectionName);
        }
        return section;
    }

    /// <summary>
    /// Replaces the target's element objects with this instance's. The target must already be
    /// loaded so that all four sections exist, otherwise the null-forgiving casts throw.
    /// </summary>
    private void CopySectionElementsTo(MachineConfig mc)
    {
        (mc._config!.Sections["connectionSection"] as BridaZaConfiguration.ConnectionSection)!.ConnectionConfigElement = ConnectionConfiguration;
        (mc._config!.Sections["proSection"] as BridaZaConfiguration.ProtectedSection)!.ProtectedConfigElement = ProtectedConfiguration;
        (mc._config!.Sections["instSection"] as BridaZaConfiguration.InstallationSection)!.InstallationConfigElement = InstallationConfiguration;
        (mc._config!.Sections["wsElement"] as BridaZaConfiguration.WebserviceSection)!.WebserviceConfigElement = WebserviceConfiguration;
    }

    private void CheckAndCorrectProtectedConfigurationProvider()
    {
        ProtectedConfigurationSection protectConfig = (ProtectedConfigurationSection)_config!.Sections["configProtectedData"];
        if (protectConfig.DefaultProvider != DpapiProtConPro)
        {
            OverwriteProtectedConfigurationProvider();
        }
    }

    /// <summary>
    /// Replaces every provider with a single DPAPI provider using machine-level protection and
    /// makes it the default; the change stays in memory until saved.
    /// </summary>
    private void OverwriteProtectedConfigurationProvider()
    {
        var dpapiProvider = new ProviderSettings
        {
            Name = DpapiProtConPro,
            Type = "System.Configuration.DpapiProtectedConfigurationProvider, System.Configuration, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"
        };
        dpapiProvider.Parameters.Set("useMachineProtection", "true");

        ProtectedConfigurationSection protectConfig = (ProtectedConfigurationSection)_config!.Sections["configProtectedData"];
        protectConfig.DefaultProvider = DpapiProtConPro;
        protectConfig.Providers.Clear();
        protectConfig.Providers.Add(dpapiProvider);
    }

    private static void ProtectCustomSection(ConfigurationSection customSection)
    {
        if (!customSection.SectionInformation.IsProtected)
        {
            // ForceSave makes the section be written even when its contents did not change, so the
            // encrypted form reaches the file.
            customSection.SectionInformation.ProtectSection(DpapiProtConPro);
            customSection.SectionInformation.ForceSave = true;
        }
    }

    /// <summary>
    /// Overwrites any existing file with a bare configuration root, which the configuration system
    /// can open and add sections to.
    /// </summary>
    public static void CreateEmptyConfigurationFile(string configPath)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
        sb.AppendLine("<configuration>");
        sb.AppendLine("</configuration>");
        System.IO.File.WriteAllText(configPath, sb.ToString());
    }

    /// <summary>
    /// Load(false) then creates all four default sections in memory; they reach the file only
    /// through a later Save.
    /// </summary>
    public void SaveEmptyAndLoad()
    {
        CreateEmptyConfigurationFile(Paths.MachineConfigPath);
        Load(false);
    }

    public void Save()
    {
        // Load must have run first; the protected section is encrypted, if it is not already,
        // before every save.
        if (_config is null) throw new InvalidOperationException("Konfiguracja nie została załadowana.");
        ProtectCustomSection(_config!.GetSection(ProtectedSectionName));

        bool failedToSave = false;
        // Exceptions are swallowed only on the main instance; on the temporary clone they reach
        // the caller of ResetFileAndSaveFromClonedConfig. The second Save argument forces all
        // sections to be written.
        try
        {
            _config!.Save(ConfigurationSaveMode.Modified, true);
        }
        catch (Exception) when (!_isClonedForSave)
        {
            failedToSave = true;
        }

        FileInfo fi = new FileInfo(_configurationMap.MachineConfigFilename);
        // A failed save, or a file left missing or empty, triggers the rebuild. Otherwise the
        // saved type attributes are normalized, and the file is reloaded only if that rewrite
        // changed something, so the in-memory objects match the file.
        if (failedToSave || !fi.Exists || fi.Length == 0)
        {
            ResetFileAndSaveFromClonedConfig();
        }
        else
        {
            if (RemoveVersionAndPublicTokenKeyFromConfigSections(_configurationMap.MachineConfigFilename))
            {
                Load(false);
            }
        }

        // Records the outcome of the standard save even when the rebuild succeeded.
        StandardSaveFailed = failedToSave;
    }

    /// <summary>
    /// Builds a fresh file through a temporary instance and copies the current elements into it.
    /// The temporary Save normally succeeds on a fresh file; if it fails again, its error reaches
    /// the caller.
    /// </summary>
    private void ResetFileAndSaveFromClonedConfig()
    {
        CreateEmptyConfigurationFile(Paths.MachineConfigPath);

        // Loaded without repair because the freshly emptied file has no broken sections. Loading
        // creates all four default sections for CopySectionElementsTo to fill.
        MachineConfig tmptConfig = new MachineConfig(Paths) { _isClonedForSave = true };
        tmptConfig.Load(repareBrokenSections: false);
        CopySectionElementsTo(tmptConfig);
        tmptConfig.Save();

        // After normalizing the rebuilt file, the reload replaces this instance's configuration
        // and element objects with those read from it.
        RemoveVersionAndPublicTokenKeyFromConfigSections(_configurationMap.MachineConfigFilename);
        Load(false);
    }

    /// <summary>
    /// Only the {ProgramData} token is replaced here; BridaZaConfig.GetLocalDBFilename expands
    /// through Paths instead.
    /// </summary>
    public string GetLocalDBFilename() => ConnectionConfiguration.AttachDbFilenameLdb.Replace("{ProgramData}", Paths.ApplicationDataFolderPath);

    /// <summary>
    /// Matches only the 16 hex digits after PublicKeyToken= because of the lookbehind, so the
    /// prefix stays and the result reads PublicKeyToken=null.
    /// </summary>
    private static Regex _regexForReplacePublicTokenKey = new Regex("(?<=PublicKeyToken=)[0-9a-f]{16}", RegexOptions.IgnoreCase);
    private static Regex _regexForReplaceVersion = new Regex(@"(?<=Version=)[0-9]{1,5}\.[0-9]{1,5}\.[0-9]{1,5}\.[0-9]{1,5}");

    /// <summary>
    /// Rewrites the type attribute of each section listed under configSections and saves only when
    /// some attribute changed, returning whether one did. A file without configSections returns
    /// false. An XmlException is swallowed, and the call returns the flag as far as it got.
    /// </summary>
    public static bool RemoveVersionAndPublicTokenKeyFromConfigSections(string machinePath)
    {
        bool updated = false;

        try
        {
            XDocument machineDocument = XDocument.Load(machinePath);
            System.Collections.Generic.IEnumerable<XElement>? sections = machineDocument.Root!.Element("configSections")?.Elements("section");
            if (sections is null) return false;
            foreach (XElement xel in sections)
            {
                string type = xel.Attribute("type")!.Value;

                string updatedStr = _regexForReplacePublicTokenKey.Replace(type, "null");
                updatedStr = _regexForReplaceVersion.Replace(updatedStr, "0.0.0.0");

                // Attributes that are already normalized compare equal, so a second call on the
                // same file returns false and skips saving.
                if (type != updatedStr) updated = true;
                xel.Attribute("type")!.Value = updatedStr;
            }

            if (updated)
            {
                machineDocument.Save(machinePath);
            }
        }
        catch (XmlException)
        { }


        return updated;
    }
}
