using System.Configuration;

namespace CalviDor.DisfluencyAnalyzer.Properties {
    /// <summary>
    /// User settings; DefaultSavePath remembers the folder of the last saved report.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase {
        private static readonly Settings defaultInstance = (Settings) Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultSavePath {
            get => (string) this["DefaultSavePath"];
            set => this["DefaultSavePath"] = value;
        }
    }
}
