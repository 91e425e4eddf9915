using System;

namespace BridaZa.Stuff.Windows
{
    /// <summary>
    /// Wszystkie wartości powinny reprezentować pojedyncze dostępne funkcje
    /// </summary>
    [Flags]
    public enum MessageBoxButton
    {
        OK = 0x1,
        Yes = 0x02,
        /// <summary>
        /// Values are not listed in bit order: Retry 0x10 and Settings 0x20 come before No 0x4 and
        /// Cancel 0x8.
        /// </summary>
        Retry = 0x10,
        Settings = 0x20,
        No = 0x4,
        Cancel = 0x8,
        Reload = 0x40,
        Exit = 0x80,
        Close = 0x100,
        RunAsAdministrator = 0x200,
    }
}
