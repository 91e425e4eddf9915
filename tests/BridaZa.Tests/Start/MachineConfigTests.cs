/*
 * Writes a config file whose connectionSection is declared with a chosen nested type of
 * BridaZaConfiguration, then loads it through MachineConfig. With the matching type the connection
 * loads as written, and a webservice section is present although the file has none. With a section
 * of the wrong kind, a plain Load throws, and a repairing Load succeeds with defaults.
 */
using System;
using System.IO;
using BridaZa.Properties.Config;
using Xunit;

namespace BridaZa.Tests.Start
{
    /// <summary>
    /// The machine configuration read at start (a file of its own, as /config= gives it), and the
    /// broken file that the start reports as a bad configuration.
    /// </summary>
    public class MachineConfigTests
    {
        private static MachineConfig WriteConfig(string connectionSectionType, string element)
        {
            // A fresh directory for each call keeps tests from sharing or overwriting a file.
            string dir = Path.Combine(Path.GetTempPath(), "bridaza-config-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Test.config");
            File.WriteAllText(file, $@"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""connectionSection"" type=""BridaZa.Properties.BridaZaConfiguration+{connectionSectionType}, BridaZa, Version=1.2.3.4"" />
  </configSections>
  <connectionSection>
    {element}
  </connectionSection>
</configuration>");
            return new MachineConfig(new ConfigPaths(file));
        }

        [Fact]
        public void SavedConnectionIsReadAndMissingSectionsAreAdded()
        {
            var config = WriteConfig("ConnectionSection", @"<connectionElement localdb=""false"" serverrdb=""{KK-SERVER-1}"" databaserdb=""gabinet"" />");
            Assert.True(config.Load(false));
            Assert.Equal((false, "{KK-SERVER-1}", "gabinet"), (config.ConnectionConfiguration.LocalDB, config.ConnectionConfiguration.ServerRdb, config.ConnectionConfiguration.DatabaseRdb));
            Assert.False(config.WebserviceConfiguration.WSUseTestDomain);
        }

        [Fact]
        public void SectionOfWrongKindIsBrokenUnlessRepaired()
        {
            var config = WriteConfig("WebserviceSection", "");
            // The same object is loaded again after the failure, and the repair leaves the
            // connection at LocalDB true.
            Assert.Throws<MachineConfigException>(() => config.Load(false));
            Assert.True(config.Load(true));
            Assert.True(config.ConnectionConfiguration.LocalDB);
        }
    }
}
