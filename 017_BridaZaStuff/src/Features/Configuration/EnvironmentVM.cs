/*
 * A bindable view model for environment settings: a training-run flag, the configuration file path
 * and the path provider. Each setter goes through Prism's SetProperty, which raises
 * PropertyChanged only when the value really changes. EnvironmentInstance resolves the object from
 * the service locator on every access, so it is a shared object only if the container registers it
 * as one.
 */
using CommonServiceLocator;
using Prism.Mvvm;

namespace BridaZa.Stuff.Features.Configuration
{
    public class EnvironmentVM : BindableBase
    {
        private bool trainigRunMode = false;
        private string pathToConfigurationFile;
        private IConfigPaths configPath;

        public bool TrainingRunMode
        {
            get
            {
                return trainigRunMode;
            }
            set
            {
                SetProperty(ref trainigRunMode, value);
            }
        }

        public string PathToConfigurationFile
        {
            get
            {
                return pathToConfigurationFile;
            }
            set
            {
                SetProperty(ref pathToConfigurationFile, value);
            }
        }

        public IConfigPaths ConfigPath
        {
            get
            {
                return configPath;
            }
            set
            {
                SetProperty(ref configPath, value);
            }
        }

        /// <summary>
        /// The service locator must be set up before this is read, or the lookup fails.
        /// </summary>
        public static EnvironmentVM EnvironmentInstance => ServiceLocator.Current.GetInstance<EnvironmentVM>();
    }
}
