namespace BridaZa.ElementySystemu.Authorization
{
    /// <summary>The texts the windows of the login show about a user being saved.</summary>
    public static class AuthenticationNotifyProperties
    {
        public const string STR_CREATE_USER = "Tworzenie użytkownika";
        public const string STR_USER_ALREADY_EXISTS = "Użytkownik o takim loginie już istnieje. Podaj inny login.";
    }
}
