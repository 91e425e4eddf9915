/*
 * Drives the start-up checks without a window. It calls the static checks InitializeViewModel
 * makes for a first run of the server version. It also runs ConnectionViewModel.Init over a
 * configuration that is loaded from a temporary file and set as the current global config. Status
 * events are collected in the order they are raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using BridaZa.Launcher.ViewModels;
using BridaZa.NDiscoveryServantService;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Features.Configuration;
using Xunit;

namespace BridaZa.Tests.Start
{
    /// <summary>
    /// The status sequence of the start as far as it runs without WPF: the first run of a server
    /// installation, and the connection checks.
    /// </summary>
    public class StartSequenceTests
    {
        private static string TempConfig(string content)
        {
            string dir = Path.Combine(Path.GetTempPath(), "bridaza-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Test.config");
            File.WriteAllText(file, content);
            return file;
        }

        [Fact]
        public void EmptyConfigFileIsFirstRunOfServerVersionButMissingFileIsNot()
        {
            // An existing but empty file counts as a first run, and the same path with a suffix
            // that names no file does not.
            var env = new EnvironmentVM { ConfigPath = new ConfigPaths(TempConfig("")) };
            Assert.True(InitializeViewModel.CheckIfFirstRunOfServerConfiguration(env));
            env.ConfigPath = new ConfigPaths(env.ConfigPath.MachineConfigPath + ".missing");
            Assert.False(InitializeViewModel.CheckIfFirstRunOfServerConfiguration(env));
        }

        [Fact]
        public void ServerWithoutNameIsFirstRunOfServerVersion()
        {
            var config = new BridaZa.Properties.Config.Elements.ConnectionConfigElement { LocalDB = false, ServerRdb = "" };
            // A connection counts as an empty configuration only when it goes to a server (LocalDB
            // false) and has no server name.
            Assert.True(InitializeViewModel.CheckIfEmptyConfigurationForServer(config));
            config.LocalDB = true;
            Assert.False(InitializeViewModel.CheckIfEmptyConfigurationForServer(config));
        }

        [Theory]
        [InlineData("{NO-SUCH-SERVER}", "Serwer o identyfikatorze {NO-SUCH-SERVER} nie został znaleziony.")]
        [InlineData("127.0.0.1,1", "Nie można nawiązać połączenia z serwerem")]
        public void ServerThatIsNotThereEndsTheChecksWithServerNotFound(string serverRdb, string description)
        {
            // These settings are static, so the one-second timeout also applies to any finder
            // built later in the process.
            DiscoveryServantService.SearchAddress = IPAddress.Loopback;
            KKConnectionServerFinder.SearchTimeout = TimeSpan.FromSeconds(1);
            string file = TempConfig(@"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""connectionSection"" type=""BridaZa.Properties.BridaZaConfiguration+ConnectionSection, BridaZa"" />
  </configSections>
  <connectionSection>
    <connectionElement localdb=""false"" serverrdb=""" + serverRdb + @""" connecttimeout=""2"" />
  </connectionSection>
</configuration>");
            var machineConfig = new MachineConfig(new ConfigPaths(file));
            machineConfig.Load(false);
            // Sets the process-wide current config to this machine config and a finder over its
            // connection, before the view model is created and initialised.
            GlobalConfig.SetCurrentConfig(new BridaZaConfig(machineConfig, new KKConnectionServerFinder(machineConfig.ConnectionConfiguration)));

            var cvm = new ConnectionViewModel(null);
            var statuses = new List<string>();
            cvm.StatusChangedEvent += (s, e) => statuses.Add(e.Status);
            cvm.Init();

            // By the time Init returns it has raised exactly these two statuses, in this order.
            Assert.Equal(new[] { ConnectionViewModel.INITIALIZING, ConnectionViewModel.SERVER_NOT_FOUND }, statuses);
            // Only the start of the text is compared, so the description may go on after it.
            Assert.StartsWith(description, cvm.StatusDescription);
        }
    }
}
