/*
 * Drives the database settings view model against a config file in a fresh temporary folder. Typed
 * server settings are turned into a saved connection and read back, and saving is refused unless
 * the configuration was loaded first.
 */
using System;
using System.IO;
using BridaZa.MainContentGov.Ustawienia.DatabaseSettings;
using BridaZa.Properties.Config;
using Xunit;

namespace BridaZa.Tests.MainContentGov
{
    /// <summary>
    /// The database settings screen: what is typed becomes the connection the program tests and
    /// then saves (the file itself isn't written here: its protected section needs Windows).
    /// </summary>
    public class DatabaseOptionsTests
    {
        private static DatabaseOptionsVM NewViewModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bridaza-dbopt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var vm = new DatabaseOptionsVM(new ConfigPaths(Path.Combine(dir, "Test.config")), null);
            // A null result means the configuration loaded or was created. Saving needs it, as the
            // second test shows.
            Assert.Null(vm.LoadOrRegenerateMachineConfigBeforeSave());
            return vm;
        }

        [Fact]
        public void TypedServerSettingsBuildTheConnectionThatIsSaved()
        {
            var vm = NewViewModel();
            vm.LocalDB = false;
            vm.ServerRdb = @"127.0.0.1\SQLEXPRESS";
            vm.DatabaseRdb = "gabinet";
            vm.IntegratedSecurity = false;
            vm.UserRdb = "logopeda";
            vm.ConnectTimeout = 2;

            // The password is passed at save time, not through the view model, and the typed
            // timeout of 2 reads back as 5.
            var cp = BridaZaConfig.GetConnectionParameters(vm.SaveDataToMCAndPrepareConfig("tajne"));
            Assert.Equal((false, @"127.0.0.1\SQLEXPRESS", "gabinet", false, "logopeda", "tajne", 5),
                (cp.LocalDB, cp.Server, cp.DatabaseName, cp.IntegratedSecurity, cp.User, cp.Password, cp.ConnectTimeout));
        }

        [Fact]
        public void SavingBeforeTheConfigurationIsLoadedIsRefused()
        {
            // No load call comes before the save, so the save throws.
            var vm = new DatabaseOptionsVM(new ConfigPaths(Path.Combine(Path.GetTempPath(), "none.config")), null);
            Assert.Throws<Exception>(() => vm.SaveDataToMC("x"));
        }
    }
}
