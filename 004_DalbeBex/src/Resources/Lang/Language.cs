/*
 * Loads localized XAML resource dictionaries and merges them into the application's resources,
 * recording the language last applied. One overload parses XAML strings supplied by the caller.
 * The others build pack URIs for the named application assembly, always use the pl-PL folder, and
 * also add a shared dictionary from the DalbeBex assembly. Each call appends dictionaries rather
 * than replacing earlier ones, so for duplicate keys the later merge wins.
 */
using DalbeBex.Diagnostic;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace DalbeBex.Resources.Lang
{
    public static class Language
    {
        private static LanguageType? _currentLanguage = null;

        /// <summary>
        /// Null until a SetLanguage overload has reached its recording step.
        /// </summary>
        public static LanguageType? CurentCultureInfo()
        {
            return _currentLanguage;
        }

        /// <summary>
        /// Ustawia język oparty na plików *.xaml.
        /// </summary>
        /// <param name="type">Rodzaj języka.</param>
        /// <param name="resources">Lista plików w formacie xaml.</param>
        public static void SetLanguage(LanguageType type, System.Collections.Generic.IList<string> resources)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            foreach (var item in resources)
            {
                // Each string must be XAML with a ResourceDictionary root. Otherwise parsing or
                // the cast throws before anything is merged or the language is recorded.
                resourceDictionary.MergedDictionaries.Add((ResourceDictionary)XamlReader.Parse(item));
            }
            _currentLanguage = type;
            DalbeBex.Wrappers.System.Windows.ApplicationWrapper.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }

        public static void SetLanguage(LanguageType type, string applicationName = "BridaZa")
        {
            ResourceDictionary resDictionary = new ResourceDictionary();
            string prefix = $"pack://application:,,,/{applicationName};component/Resources/Lang/";
            switch (type)
            {
                case LanguageType.Polski:
                default:
                    prefix += "pl-PL/";
                    break;
            }
            // A load failure is logged and shown to the user, then execution continues. The
            // still-empty dictionary is merged and the language is recorded.
            try
            {
                resDictionary.MergedDictionaries.Add(LoadLanguage(prefix, $"Main.xaml"));
            }
            catch (System.Exception ex)
            {
                LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
                MessageBox.Show($"Wystąpił błąd przy ładowaniu języka {type.ToString()}.\n" +
                    $"Niektóre treści mogą być niedostępne.", "Język",
                     MessageBoxButton.OK, MessageBoxImage.Error);
            }

            _currentLanguage = type;
            DalbeBex.Wrappers.System.Windows.ApplicationWrapper.Current.Resources.MergedDictionaries.Add(resDictionary);

            // The shared dictionary loads outside the try, so a failure here reaches the caller.
            prefix = "pack://application:,,,/DalbeBex;component/Resources/Language/Polish/";

            DalbeBex.Wrappers.System.Windows.ApplicationWrapper.Current.Resources.MergedDictionaries.Add(LoadLanguage(prefix, "DalbeBexLanguage.xaml"));
        }

        public static void SetLanguage(string applicationName = "BridaZa")
        {
            SetLanguage(LanguageType.Polski, applicationName);
        }

        /// <summary>
        /// Ustawia język oparty na pliku *.xaml animycznie korzystając z ustawień głównego wątku.
        /// </summary>
        /// <param name="culture">Ustawienia języka.</param>
        public static void SetLanguage(CultureInfo culture, string applicationName = "BridaZa")
        {
            SetLanguage(LanguageType.Polski, applicationName);
        }

        /// <summary>
        /// Wczytuje resources do dodatkowego resourceDictionary.
        /// </summary>
        public static ResourceDictionary LoadLanguage(string culture, string dictName)
        {
            // Setting Source loads the dictionary immediately, so a missing resource throws here.
            return new ResourceDictionary
            {
                Source = new System.Uri(culture + dictName, System.UriKind.RelativeOrAbsolute)
            };
        }
    }
}
