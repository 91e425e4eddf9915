/*
 * Looks up a text resource of the running WPF application by key and fills its numbered
 * placeholders. On a missing key or any lookup error it returns a marked string containing the key
 * instead of throwing.
 */
using System;
using System.Windows;

namespace BridaZa.Resources.Lang
{
    public class TextDict
    {
        public static string GetText(String key, String[] replace = null, string emptyValue = "(brak)")
        {
            string result;
            try
            {
                result = Application.Current.TryFindResource(key)?.ToString();
                if (result == null)
                    return "### " + key + " nie jest obiektem ###";
                // Placeholders are one-based, and a null or empty entry is replaced by emptyValue.
                // Example: for "%1% i %2%" with {"A", ""} the result is "A i (brak)".
                if(replace != null)
                {
                    for (int i = 0; i < replace.Length; i++)
                    {
                        if (String.IsNullOrEmpty(replace[i]))
                        {
                            result = result.Replace("%" + (i + 1) + "%", emptyValue);
                        }
                        else
                        {
                            result = result.Replace("%" + (i + 1) + "%", replace[i]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return "### NO TEXT: " + key + " ###";
            }
            return result;
        }
    }
}
