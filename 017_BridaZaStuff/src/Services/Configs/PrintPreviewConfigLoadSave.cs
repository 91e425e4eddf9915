using DalbeBex.Content.Printer;
using BridaZa.Stuff.Providers.Users;
using NHibernate.Linq;

namespace BridaZa.Stuff.Services.Configs;

/// <summary>
/// Klasa odpowiedzialna za zapis i odczyt informacji dotyczących preview drukarki
/// </summary>
public class PrintPreviewConfigLoadSave : IPrintPreviewConfigLoadSave {
    /// <summary>
    /// Key under which the preview configuration is stored in the user's settings; changing it
    /// orphans values already saved under the old key.
    /// </summary>
    public const string CONFIG_VALUE_NAME = "Printer";

    /// <summary>
    /// UserSetting użytkownika
    /// </summary>
    public IUserSetting UserSetting { get; }

    public PrintPreviewConfigLoadSave(IUserSetting userSetting) {
        UserSetting = userSetting;
    }

    /// <summary>
    /// Metoda odczytuje z bazy danych konfiguracje preview drukarki
    /// należącej do danego UserSetting (usera)
    /// </summary>
    /// <returns>odczytany string z bazy danych</returns>
    public string Load() {
        // Returns whatever IUserSetting yields for the key, so callers must handle a user with no
        // saved configuration.
        return UserSetting.GetValue<string>(CONFIG_VALUE_NAME);
    }

    /// <summary>
    /// Metoda zapisuje do bazy danych konfiguracje preview drukarki
    /// należącej do danego UserSetting (usera)
    /// </summary>
    /// <param name="v">string konfiguracji do zapisania</param>
    public void Save(string v) {
        // The third argument is passed as false on every save; its meaning lies with IUserSetting.
        UserSetting.SetValue(CONFIG_VALUE_NAME, v, false);
    }
}
