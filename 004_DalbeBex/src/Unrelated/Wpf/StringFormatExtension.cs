using System.Globalization;

namespace DalbeBex.Unrelated.Wpf
{
    /// <summary>
    /// string.Format in the form of an extension of the format text.
    /// </summary>
    public static class StringFormatExtension
    {
        /// <summary>
        /// The text with its placeholders filled, in the current culture.
        /// </summary>
        public static string FormatWith(this string format, params object[] args) => string.Format(CultureInfo.CurrentCulture, format, args);

        /// <summary>
        /// The text with its placeholders filled, culture-independent (codes and names of documents).
        /// </summary>
        public static string Custom(this string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);
    }
}
