using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;

namespace BridaZa.Stuff.Features.Lists.ViewModels
{
    /// <summary>
    /// Filter of a list whose values are kept per user: every property is stored, as one JSON
    /// object, in the user's setting named by the list (e.g. "Patients"), and read back from it.
    /// </summary>
    public abstract class ListViewFilterViewModel : BindableBase, IListFilter
    {
        private readonly string settingName;
        private readonly IUserSetting setting;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public string TextFilterHint { get; set; }

        public string TextFilter
        {
            get => GetProperty(string.Empty);
            set => SetProperty(value ?? string.Empty);
        }

        public bool UseLike
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public bool ShowDeleted
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public int LimitSearch
        {
            get => GetProperty(50);
            set => SetProperty(value);
        }

        protected ListViewFilterViewModel(string settingName, IUserSetting setting)
        {
            this.settingName = settingName;
            this.setting = setting;
            var stored = setting?.GetValueWithoutDefaults<string>(settingName);
            if (!string.IsNullOrWhiteSpace(stored))
                foreach (var item in JObject.Parse(stored))
                    values[item.Key] = item.Value;
        }

        /// <summary>
        /// The value set or stored under the property's name, or the default when there is none.
        /// </summary>
        protected T GetProperty<T>(T defaultValue = default, [CallerMemberName] string propertyName = null)
        {
            if (!values.TryGetValue(propertyName, out var value) || value == null)
                return defaultValue;
            if (value is JToken token)
                return token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
            return (T)value;
        }

        /// <summary>
        /// A changed value is stored at once and raises the property's change, which the list
        /// answers by querying again.
        /// </summary>
        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (values.ContainsKey(propertyName) && Equals(GetProperty<T>(default, propertyName), value))
                return;
            values[propertyName] = value;
            setting?.SetValueWithoutDefaults(settingName, JsonConvert.SerializeObject(values));
            RaisePropertyChanged(propertyName);
        }
    }
}
