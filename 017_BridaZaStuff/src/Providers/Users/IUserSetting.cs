/*
 * Per-user key and value settings: typed reads and writes with or without defaults, and access to
 * the stored row of a key. Two default-implemented members forward to the no-defaults calls, so
 * implementers inherit them without writing them.
 */
namespace BridaZa.Stuff.Providers.Users
{
    public interface IUserSetting
    {
        T GetValue<T>(string key);
        T GetValueWithoutDefaults<T>(string key);
        void SetValue(string key, object value, bool hidden = false);
        void SetValueWithoutDefaults<T>(string key, T value, bool hidden = false);

        IUserSettingData GetValueRow(string key);

        /// <summary>Other names the list views use for the calls without defaults.</summary>
        T GetValueWithOut<T>(string key) => GetValueWithoutDefaults<T>(key);
        void SetValueWithOutProperties<T>(string key, T value, bool store = false) => SetValueWithoutDefaults(key, value, store);
    }
}
