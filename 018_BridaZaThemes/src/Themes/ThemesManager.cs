/*
 * Writes the requested theme name to the console; nothing else changes.
 */
using System.Windows;

namespace BridaZa.Themes.Themes
{
    public class ThemesManager
    {
        public void SetTheme(string theme)
        {
            System.Console.WriteLine(theme);
        }
    }
}
