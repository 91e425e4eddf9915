/*
 * Persists the public properties of a derived settings object as one JSON string under a single
 * key of the injected user setting store. The constructor loads the stored values at once. Every
 * later property-changed notification re-serializes and saves the whole object, then raises
 * ValueChanged. If a derived setter raises change notification, each property that Load sets also
 * triggers a save.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DalbeBex.Common;
using BridaZa.Stuff.Providers.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;

namespace BridaZa.Authentication.Users;
public class UserSettingsReader : BindableBase
{
    IUserSetting userSetting;
    private string settingName;
    public UserSettingsReader(IUserSetting userSetting, string settingKey)
    {
        this.userSetting = userSetting;
        this.settingName = settingKey;
        Load();
    }
    public event EventHandler ValueChanged;
    /// <summary>
    /// This runs for any property, so each single change causes a full save.
    /// </summary>
    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        base.OnPropertyChanged(args);
        Save();
        ValueChanged?.Invoke(this, new EventArgs());
    }
    public void Save()
    {
        userSetting.SetValue(settingName, SerializeToJSon(), false);
    }
    public void Load()
    {
        string json = userSetting.GetValue<string>(settingName);
        if (!string.IsNullOrWhiteSpace(json))
        {
            // Parse throws on text that is not a JSON object, while null or blank stored text
            // leaves every property at its default.
            JObject jobject = JObject.Parse(json);
            foreach (var item in GetType().GetProperties())
            {
                if (jobject.ContainsKey(item.Name))
                {
                    // Read-only properties and those marked with either library's ignore attribute
                    // are not restored, and JSON keys with no matching property are ignored.
                    bool isIgnored = item.GetCustomAttributes(true).Any(x => x.GetType() == typeof(JsonIgnoreAttribute)
                    || x.GetType() == typeof(System.Text.Json.Serialization.JsonIgnoreAttribute));
                    if (item.CanWrite && !isIgnored)
                    {
                        object value_to_set = UniversalFunctions.ConvertType(jobject[item.Name], item.PropertyType);
                        item.SetValue(this, value_to_set);
                    }
                }
            }
        }
    }
    private string SerializeToJSon()
    {
        // Newtonsoft honours only its own JsonIgnore here, so a property marked only with the
        // System.Text.Json attribute is still saved.
        return JsonConvert.SerializeObject(this);
    }
}
