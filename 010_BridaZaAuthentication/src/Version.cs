using System;

namespace BridaZa.Authentication.Version
{
    public static class AuthenticationVersion
    {
        /// <summary>
        /// Only Normal passes; Demo, Debug or any undefined value throws, telling the user to
        /// reinstall.
        /// </summary>
        public static void Check(AuthenticationVersionMode mode)
        {
            switch (mode)
            {
                case AuthenticationVersionMode.Normal:
                    return;
                default:
                    throw new Exception($"Błędna wersja pliku {System.Reflection.Assembly.GetExecutingAssembly().GetName().Name}.dll.\nNależy ponownie zainstalować program.");
            }
        }
    }

    public enum AuthenticationVersionMode
    {
        Demo = 1,
        Debug = 2,
        /// <summary>
        /// Normal is zero, so a default-initialised mode counts as a full release.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// The mode the launcher checks with at start: the release itself, so it passes as Normal.
        /// </summary>
        Info = Normal
    }
}
