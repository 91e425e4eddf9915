using BridaZa.Launcher.ViewModels;
using BridaZa.Stuff.Components;
using Xunit;

namespace BridaZa.Tests.Start
{
    /// <summary>
    /// The choice among several configurations: nothing can be chosen before a file is selected, and
    /// choosing reports "Selected", which sends the start back to its configuration check.
    /// </summary>
    public class ConfigurationChoiceTests
    {
        [Fact]
        public void ChoosingASelectedConfigurationReportsSelected()
        {
            var choice = new ConfigurationPath(null);
            StatusChangedEventArgs reported = null;
            choice.StatusChangedEvent += (s, e) => reported = e;

            Assert.False(choice.SelectCommand.CanExecute());
            choice.SelectedValue = "/data/BridaZa/Second.config";
            Assert.True(choice.SelectCommand.CanExecute());

            choice.SelectCommand.Execute();
            Assert.Equal("Selected", reported.Status);
        }
    }
}
