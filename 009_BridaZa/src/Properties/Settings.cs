using System.Configuration;

namespace BridaZa.Properties
{
    /// <summary>
    /// The user's settings of the program, kept between runs in the user's configuration file.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>The folder the last PDF was saved to, offered for the next one.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultSavePDFPath
        {
            get => (string)this[nameof(DefaultSavePDFPath)];
            set => this[nameof(DefaultSavePDFPath)] = value;
        }

        /// <summary>The application id the licence server gave the program.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WSAppId
        {
            get => (string)this[nameof(WSAppId)];
            set => this[nameof(WSAppId)] = value;
        }

        /// <summary>The application key the licence server gave the program.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WSAppKey
        {
            get => (string)this[nameof(WSAppKey)];
            set => this[nameof(WSAppKey)] = value;
        }
    

        /// <summary>
        /// The users remembered on this computer: "configuration%key" per machine configuration, joined by ';'
        /// (the key of the UserAutoLogin row that signs the user in without a password).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SystemUserPasswordGUID
        {
            get => (string)this[nameof(SystemUserPasswordGUID)];
            set => this[nameof(SystemUserPasswordGUID)] = value;
        }

        /// <summary>The school year (its first calendar year) from which the study list shows studies.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int StudyListYearSchoolFrom
        {
            get => (int)this[nameof(StudyListYearSchoolFrom)];
            set => this[nameof(StudyListYearSchoolFrom)] = value;
        }
    }
}
