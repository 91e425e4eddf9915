/*
 * Reads and writes one user's settings by key with parameterised SQL, each call on a connection
 * taken from the database use factory. GetValue tries the user's row first and, only when there is
 * none, the options row whose id equals the key; GetValueWithoutDefaults stops after the user's
 * row. Both setters go through Store, which overwrites an existing row or inserts a new one.
 * ToText and Convert are the two directions of the stored text format.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Users;
using Newtonsoft.Json;

namespace BridaZa.Authentication.Users
{
    /// <summary>
    /// The settings of one user, by key, in the UserSetting table; a key the user has not set falls back to the
    /// program's option of the same key (options table), then to the type's default. Simple values are stored
    /// as invariant text, others as JSON; every value a parameter.
    /// </summary>
    public class UserSetting : IUserSetting
    {
        private readonly IDatabaseUseFactory _databaseUseFactory;
        private readonly int _userId;

        public UserSetting(IDatabaseUseFactory databaseUseFactory, long userId)
        {
            _databaseUseFactory = databaseUseFactory;
            // The id is kept as int, the type used for the @user parameter and for
            // UserSettingData.UserId.
            _userId = (int)userId;
        }

        public T GetValue<T>(string key)
        {
            IUserSettingData row = GetValueRow(key);
            // An existing row whose Value is NULL returns the type's default without looking in
            // options.
            if (row != null)
                return Convert<T>(row.Value as string);
            using IDatabaseUse use = _databaseUseFactory.Use();
            using var cmd = new SqlCommand("SELECT value FROM options WHERE id = @key", use.Connection, use.Transaction);
            cmd.Parameters.AddWithValue("@key", key);
            // With no options row, ExecuteScalar gives null, and a NULL value gives DBNull; "as
            // string" turns both into null, which converts to the default.
            return Convert<T>(cmd.ExecuteScalar() as string);
        }

        public T GetValueWithoutDefaults<T>(string key) => Convert<T>(GetValueRow(key)?.Value as string);

        public void SetValue(string key, object value, bool hidden = false) => Store(key, value, hidden);

        public void SetValueWithoutDefaults<T>(string key, T value, bool hidden = false) => Store(key, value, hidden);

        public IUserSettingData GetValueRow(string key)
        {
            using IDatabaseUse use = _databaseUseFactory.Use();
            // Only the first matching row is read.
            using var cmd = new SqlCommand("SELECT Id, Value, Hidden FROM UserSetting WHERE UserId = @user AND [Key] = @key", use.Connection, use.Transaction);
            cmd.Parameters.AddWithValue("@user", _userId);
            cmd.Parameters.AddWithValue("@key", key);
            using SqlDataReader reader = cmd.ExecuteReader();
            if (!reader.Read())
                return null;
            // A NULL in Hidden is read as false.
            return new UserSettingData
            {
                Id = reader.GetInt32(0),
                UserId = _userId,
                Key = key,
                Value = reader.IsDBNull(1) ? null : reader.GetString(1),
                Hidden = !reader.IsDBNull(2) && reader.GetBoolean(2),
            };
        }

        private void Store(string key, object value, bool hidden)
        {
            using IDatabaseUse use = _databaseUseFactory.Use();
            // One batch: when the UPDATE touches no row, the INSERT creates one, so the same call
            // both creates a setting and overwrites it.
            using var cmd = new SqlCommand("UPDATE UserSetting SET Value = @value, Hidden = @hidden WHERE UserId = @user AND [Key] = @key; "
                + "IF @@ROWCOUNT = 0 INSERT INTO UserSetting (UserId, [Key], Value, Hidden) VALUES (@user, @key, @value, @hidden)", use.Connection, use.Transaction);
            cmd.Parameters.AddWithValue("@user", _userId);
            cmd.Parameters.AddWithValue("@key", key);
            // A null value is stored as SQL NULL, which reads back as the type's default.
            cmd.Parameters.AddWithValue("@value", (object)ToText(value) ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@hidden", hidden);
            cmd.ExecuteNonQuery();
        }

        /// <summary>Strings as they are, simple values as invariant text, anything else as JSON.</summary>
        public static string ToText(object value)
        {
            if (value == null || value is string)
                return (string)value;
            // Enums are kept out of this branch and so go to JSON; numbers and dates are written
            // with the invariant culture, so 1.5 is stored as "1.5" whatever the user's locale.
            if (value is IConvertible convertible && !(value is Enum))
                return convertible.ToString(CultureInfo.InvariantCulture);
            return JsonConvert.SerializeObject(value);
        }

        public static T Convert<T>(string text)
        {
            if (text == null)
                return default;
            // Nullable types are unwrapped, so int? parses like int; text that does not parse
            // makes ChangeType throw.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(string))
                return (T)(object)text;
            if (typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
                return (T)System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            // Enums and every other non-simple type are read back from JSON, matching ToText.
            return JsonConvert.DeserializeObject<T>(text);
        }

        /// <summary>
        /// The object that GetValueRow returns; Id, Value and Hidden come from the row read.
        /// </summary>
        private class UserSettingData : IUserSettingData
        {
            public int? Id { get; set; }
            public int UserId { get; set; }
            public string Key { get; set; }
            public object Value { get; set; }
            public bool Hidden { get; set; }
        }
    }
}
