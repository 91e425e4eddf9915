/*
 * Collects string helpers: replacing the last match, capitalizing, converting between
 * underscore-separated lower case and capitalized words, filtering characters, joining lines,
 * building acronyms, and a substring test with a chosen StringComparison. It also has a
 * GZip-plus-Base64 pair in which Decompress undoes Compress. ToPascalCaseFromSnakeCase calls
 * ToUpperFirstChar for each segment, so that method's checks on null and empty input apply to
 * every segment. The methods keep no state and can be called in any order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace DalbeBex.Common.Extensions
{
    /// <summary>
    /// Klasa z dodadkowymi metodami rozszerzającymi dla klasy string
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Zastępuje ostatnie wystąpienie ciągu w napisie
        /// <example>
        /// <code lang="C#">
        ///     string email = "name@host.mail.com";
        ///     string reverse = email.ReplaceLast(".", "[.]");
        ///     //wynik: name@host.mail[.]com
        /// </code>
        /// </example>
        /// </summary>
        public static string ReplaceLast(this string str, string oldStr, string newStr)
        {
            // LastIndexOf(string) uses the current culture's comparison. When oldStr is absent,
            // str comes back unchanged.
            int index = str.LastIndexOf(oldStr);
            if (index == -1)
            {
                return str;
            }

            // Removing oldStr.Length characters and inserting at the same index replaces only the
            // last match; e.g. replacing "." with "-" in "a.b.c" gives "a.b-c".
            return str.Remove(index, oldStr.Length).Insert(index, newStr);
        }

        /// <summary>
        /// Zwraca ciąg znaków z wielką pierwszą literą
        /// <para>
        /// Uwaga, nie można używać w wyrażeniach wiązania
        /// </para>
        /// </summary>
        public static string ToUpperFirstChar(this string input)
        {
            switch (input)
            {
                case null: throw new ArgumentNullException(nameof(input));
                case "": throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
                // Only the first character is upper-cased, using the current culture, and the rest
                // is kept as is, so "hELLO" becomes "HELLO" and "abc" becomes "Abc".
                default: return input.First().ToString().ToUpper() + input.Substring(1);
            }
        }

        /// <summary>
        /// Zwraca format programistyczny typu Pascal
        /// <para>
        /// Stosowany jest przy połączeniach na z bazą danych
        /// </para>
        /// </summary>
        public static string ToPascalCaseFromSnakeCase(this string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            // Each underscore-separated segment is capitalized and the segments are joined, so
            // "user_name" becomes "UserName". A doubled, leading or trailing underscore produces
            // an empty segment, for which ToUpperFirstChar throws ArgumentException.
            return string.Concat(input.Split('_').Select(x => x.ToUpperFirstChar()));
        }

        /// <summary>
        /// Zwraca format programistyczny typu Snake (używany w bazach danych)
        /// </summary>
        public static string ToSnakeCaseFromPascalCase(this string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return input;

            var sb = new System.Text.StringBuilder();

            sb.Append(char.ToLower(input[0]));
            // hadDigits records whether the previous character was a digit, so an underscore goes
            // before the first digit of a run but not between its digits.
            bool hadDigits = char.IsDigit(input[0]);

            for (int i = 1; i < input.Length; i++)
            {
                var c = input[i];

                // Every upper-case letter starts a new word, including each letter of a capital
                // run: "UserId2" becomes "user_id_2", "Abc12" becomes "abc_12", and "ID" becomes
                // "i_d".
                if (char.IsUpper(c))
                {
                    sb.Append('_');
                    sb.Append(char.ToLower(c));
                    hadDigits = false;
                }
                else
                {
                    if (char.IsDigit(c) && !hadDigits)
                    {
                        hadDigits = true;
                        sb.Append('_');
                    }
                    else
                    {
                        hadDigits = char.IsDigit(c);
                    }

                    sb.Append(c);
                }
            }

            return (sb.ToString());
        }

        public static string Compress(this string str)
        {
            // Empty or whitespace input returns null rather than a compressed empty string.
            if (string.IsNullOrWhiteSpace(str)) return null;

            using (var inputStream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (var outputStream = new MemoryStream())
            {
                using (var gZipStream = new GZipStream(outputStream, CompressionMode.Compress))
                {
                    inputStream.CopyTo(gZipStream);
                }
                // The array is read after the GZip stream is disposed, so its final compressed
                // block has already been flushed into outputStream.
                return Convert.ToBase64String(outputStream.ToArray());
            }
        }

        public static string Decompress(this string str)
        {
            // Expects Base64 text of GZip-compressed UTF-8, as Compress produces; other input
            // makes the Base64 or GZip decoding throw.
            using (var inputStream = new MemoryStream(Convert.FromBase64String(str)))
            using (var outputStream = new MemoryStream())
            using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
            {
                gZipStream.CopyTo(outputStream);
                return Encoding.UTF8.GetString(outputStream.ToArray());
            }
        }

        public static MemoryStream ToMemoryStream(this string s)
        {
            var stream = new MemoryStream();
            // The writer uses UTF-8 without a byte-order mark and is never disposed, because
            // disposing it would also close the returned stream.
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewinding lets the caller read the written text from its start.
            stream.Position = 0;
            return stream;
        }

        public static string ReplaceChars(this string str, IEnumerable<char> toReplace, char newChar)
        {
            var sb = new StringBuilder(str.Length);
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                // toReplace is searched once for each character, so any collection of chars works;
                // e.g. replacing {'-', '/'} with '.' turns "a-b/c" into "a.b.c".
                if (toReplace.Contains(c))
                {
                    sb.Append(newChar);
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        public static string RemoveChars(this string str, IEnumerable<char> toExclude)
        {
            var sb = new StringBuilder(str.Length);
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (!toExclude.Contains(c))
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        public static string RemoveWhitespaces(this string str)
        {
            var sb = new StringBuilder(str.Length);
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                // char.IsWhiteSpace covers spaces, tabs and line breaks, so all of them are
                // removed anywhere in the string, not only at the ends.
                if (!char.IsWhiteSpace(c))
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        public static string AddLine(this string str, string line)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Environment.NewLine is added only when str has content; for a null or empty str,
                // the line alone is returned.
                return str + Environment.NewLine + line;
            }

            return line;
        }

        public static string GenerateShortName(this string text, int length = 4)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Splits on spaces, commas, hyphens and dots, dropping empty pieces, then
                // upper-cases each piece's first letter. For example, "alpha beta-gamma" gives
                // "ABG", and with the default length 4, "one two three four five" gives "OTTF".
                string[] nameParts = text.Split(new char[] { ' ', ',', '-', '.' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (nameParts.Length != 0)
                {
                    string acronym = string.Concat(nameParts.Select(x => x[0])).ToUpper();
                    return acronym.Substring(0, Math.Min(length, acronym.Length));
                }
            }

            // Null is returned for null or blank text, and also when the text holds only separator
            // characters.
            return null;
        }

        /// <summary>
        /// Wszukuje w ciągu podany tekst
        /// <para>
        /// Zwraca wartość True jeżeli tekst jest znaleziony lub False w innym przypadku
        /// </para>
        /// </summary>
        public static bool Contains(this string str, string lookingFor, StringComparison comp)
        {
            // For a null str, the lifted comparison null >= 0 is false, so the method returns
            // false instead of throwing.
            return str?.IndexOf(lookingFor, comp) >= 0;
        }
    }
}
