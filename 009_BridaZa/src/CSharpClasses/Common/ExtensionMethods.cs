using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;

using System.Security.Cryptography;

using System.IO.Compression;

namespace CSharpClasses.Common
{
    public static class ExtensionMethods
    {
        #region ICollection Extensions

        /// <summary>
        /// Matches are copied to a list first because removing from the collection while
        /// enumerating it would throw. Returns how many matches were found, counting every match
        /// even if Remove on a duplicate value takes out a different equal item.
        /// </summary>
        public static Int32 RemoveAll<T>(this ICollection<T> coll, Func<T, Boolean> condition)
        {
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }

            return itemsToRemove.Count;
        }

        #endregion

        #region Dictionary Extensions

        /// <summary>Trys to find value in dictionary, returns its value or default value otherwise.</summary>
        /// <exception cref="T:System.ArgumentNullException">key is null</exception>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
        {
            TValue value;

            // Missing keys yield default(TValue), so a stored null or zero cannot be told apart
            // from an absent key.
            return dict.TryGetValue(key, out value)
                       ? value
                       : default(TValue);
        }

        /// <summary>Adds entries of another dictionary. Returns true if any key already existed.</summary>
        public static Boolean AddDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> addDict, Boolean overrideKeys)
        {
            // Stays true once any key collides, whether or not it was overwritten.
            var keyExisted = false;
            foreach (var pair in addDict)
            {
                if (dict.ContainsKey(pair.Key))
                {
                    // Without overriding, the existing value is kept and the incoming one is
                    // silently dropped.
                    if (overrideKeys)
                        dict[pair.Key] = pair.Value;
                    keyExisted = true;
                }
                else
                    dict.Add(pair.Key, pair.Value);
            }

            return keyExisted;
        }

        /// <summary>Adds entries of another dictionary. Returns the replaced values (when overriding)
        /// or the values not added, or null if no key already existed.</summary>
        public static Dictionary<TKey, TValue> AddDictionaryORet<TKey, TValue>(this Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> addDict, Boolean overrideKeys)
        {
            // Created lazily so callers can test for null to learn there were no collisions.
            Dictionary<TKey, TValue> conflicts = null;
            foreach (var pair in addDict)
            {
                if (dict.ContainsKey(pair.Key))
                {
                    if (conflicts == null)
                        conflicts = new Dictionary<TKey, TValue>();
                    if (overrideKeys)
                    {
                        // The old value must be recorded before the assignment below overwrites
                        // it.
                        conflicts.Add(pair.Key, dict[pair.Key]);
                        dict[pair.Key] = pair.Value;
                    }
                    else
                        conflicts.Add(pair.Key, pair.Value);
                }
                else
                    dict.Add(pair.Key, pair.Value);
            }

            return conflicts;
        }

        #endregion

        #region Enumberable extensions

        /// <summary>
        /// Keeps the first element seen for each key and preserves source order. Runs lazily, so
        /// the key set is rebuilt on each enumeration.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var knownKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (knownKeys.Add(keySelector(element)))
                    yield return element;
            }
        }

        #endregion
    }

    /// <summary>Generic implementation of IEqualityComparer for objects.
    /// Use to get list of elements distinct by specific property.
    /// </summary>
    /// <example>someList.Distinct(new KeyEqualityComparer<Person, String>(p => p.PersonId))</example>
    public class KeyEqualityComparer<T, TKey> : IEqualityComparer<T>
    {
        protected readonly Func<T, TKey> keyExtractor;

        public KeyEqualityComparer(Func<T, TKey> keyExtractor)
        {
            this.keyExtractor = keyExtractor;
        }

        public virtual bool Equals(T x, T y)
        {
            // Throws if the key extracted from x is null.
            return keyExtractor(x).Equals(keyExtractor(y));
        }

        /// <summary>
        /// Must agree with Equals: equal keys give equal hashes, so Distinct and hash sets group by
        /// key alone.
        /// </summary>
        public Int32 GetHashCode(T obj)
        {
            return keyExtractor(obj).GetHashCode();
        }
    }

    public static class StringExtension
    {
        /// <summary>
        /// Gets a Base64 encoded GZip compressed string
        /// </summary>
        /// <param name="str"></param>
        /// <returns>Compressed string</returns>
        public static string Compress(this string str)
        {
            using (var inStream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (var outStream = new MemoryStream())
            {
                // The gzip stream has to be disposed before reading outStream, because disposal
                // writes the final block and footer. Reading inside the using would return
                // truncated data.
                using (var gzip = new GZipStream(outStream, CompressionMode.Compress))
                    inStream.CopyTo(gzip);
                return Convert.ToBase64String(outStream.ToArray());
            }
        }
        /// <summary>
        /// Decompresses a Base64 encoded GZip compressed string
        /// </summary>
        /// <param name="str"></param>
        /// <returns>Decompressed string</returns>
        public static string Decompress(this string str)
        {
            // Throws FormatException when the input is not valid Base64.
            using (var inStream = new MemoryStream(Convert.FromBase64String(str)))
            using (var outStream = new MemoryStream())
            {
                using (var gzip = new GZipStream(inStream, CompressionMode.Decompress))
                    gzip.CopyTo(outStream);
                return Encoding.UTF8.GetString(outStream.ToArray());
            }
        }
        /// <summary>
        /// Converts a string to UTF8 byte array and encapsulate it into MemoryStream.
        /// Position is reset to 0.
        /// </summary>
        /// <param name="s">String to convert</param>
        /// <returns>MemoryStream with string</returns>
        public static MemoryStream ToMemoryStream(this string s)
        {
            MemoryStream stream = new MemoryStream();
            // The writer is not disposed on purpose, since disposing it would also close the
            // returned stream.
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewound so callers read from the start instead of at the end of what was just
            // written.
            stream.Position = 0;
            return stream;
        }

        /// <summary>Remove specified chars</summary>
        public static String RemoveChars(this String str, IEnumerable<Char> toExclude)
        {
            var sb = new StringBuilder(str.Length);
            for (var idx = 0; idx < str.Length; idx++)
            {
                var character = str[idx];
                // Contains on a plain IEnumerable may scan it for every character, so a set is
                // faster for long exclusion lists.
                if (toExclude.Contains(character)) continue;
                sb.Append(character);
            }

            return sb.ToString();
        }

        /// <summary>Remove extra Whitespace chars</summary>
        public static String RemoveWhitespaces(this String str)
        {
            var sb = new StringBuilder(str.Length);
            for (var idx = 0; idx < str.Length; idx++)
            {
                var character = str[idx];
                if (Char.IsWhiteSpace(character)) continue;
                sb.Append(character);
            }

            return sb.ToString();
        }
    }
}
