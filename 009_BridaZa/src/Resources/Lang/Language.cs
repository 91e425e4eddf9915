using System;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace BridaZa.Resources.Lang
{
    /// <summary>
    /// Every language type currently resolves to the pl-PL resources.
    /// </summary>
    class Language
    {
        private static LanguageType? _currentLanguage = null;

        internal static LanguageType? CurentCultureInfo()
        {
            return _currentLanguage;
        }

        /// <summary>
        /// Ustawienie biżącego języka w aplikacji.
        /// </summary>
        /// <param name="type">Typ wykorzystywanego języka.</param>
        internal static void SetLanguage(LanguageType type)
        {
            // A dictionary is added even if loading fails, and the current language is still set.
            // Text lookups then return marker strings instead of throwing.
            ResourceDictionary dict = new ResourceDictionary();
            string source = @"..\Resources\Lang\";
            switch (type)
            {
                //Language Pack - Polski
                case LanguageType.Polski:
                    source += "pl-PL\\";
                    break;

                default:
                    source += "pl-PL\\";
                    break;

            }

            try
            {
                dict.MergedDictionaries.Add(LoadLanguage(source, "Main.xaml"));
                dict.MergedDictionaries.Add(LoadLanguage(source, "Error.xaml"));
            }
            catch
            {
                System.Windows.MessageBox.Show("Wystąpił błąd przy ładowaniu języka " + type + ".\n" +
                    "Niektóre treści mogą być niedostępne.", "Język", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            _currentLanguage = type;
            // Every call adds another dictionary without removing the previous one. In WPF, the
            // last merged dictionary wins when keys overlap.
            Application.Current.Resources.MergedDictionaries.Add(dict);
        }

        /// <summary>
        /// Ustawienie bieżącego języka w aplikacji. Sprawdzenie języka bieżącego systemu i zastosowanie wartości dla dostępnych danych.
        /// </summary>
        internal static void SetLanguage()
        {
            // The culture name, such as "pl-PL", is what the cases match on. Any other culture
            // falls back to Polish.
            string sysLang = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
            switch(sysLang)
            {
                case "pl-PL":
                    SetLanguage(LanguageType.Polski);
                    break;

                default:
                    SetLanguage(LanguageType.Polski);
                    break;
            }
        }

        /// <summary>
        /// Ustawienie bieżącego języka w aplikacji.
        /// </summary>
        /// <param name="culture">Ustawienia informacji systemu.</param>
        internal static void SetLanguage(System.Globalization.CultureInfo culture)
        {
            switch (culture.ToString())
            {
                //Język polski.
                case "pl-PL":
                    SetLanguage(LanguageType.Polski);
                    break;

                //Język domyślny w przypadku braku danych.
                default:
                    SetLanguage(LanguageType.Polski);
                    break;
            }
        }

        /// <summary>
        /// Załadowanie pliku Resources dla wybranego kraju i języka.
        /// </summary>
        /// <param name="culture">Region i kraj wybranego języka.</param>
        /// <param name="dictName">Nazwa pliku słownika językowego.</param>
        /// <returns>Wszystkie informacje dostępne w wybranym języku.</returns>
        internal static ResourceDictionary LoadLanguage(String culture, String dictName)
        {
            ResourceDictionary result = new ResourceDictionary();
            // Assigning Source loads the XAML immediately, so a missing file throws here and is
            // caught in SetLanguage.
            result.Source = new Uri(culture + dictName, UriKind.Relative);
            return result;
        }

    }
}
