/*
 * Generic helpers that copy same-named properties between objects by reflection, add or remove
 * items in bulk on any ICollection<T>, merge one dictionary into another with optional
 * overwriting, and drop sequence elements whose key was already seen. The methods are independent
 * of each other and keep no state between calls; DistinctBy's set of seen keys lives only for one
 * enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalbeBex.Common
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Matches by exact, case-sensitive name: for each readable property of T that has a
        /// writable property of the same name on TU and is not listed in notCopyProperties, the
        /// value is read and assigned. The lookup uses the static types T and TU, so properties
        /// only present on a derived runtime type are ignored. Property types are not compared, so
        /// a same-named property of an incompatible type makes SetValue throw.
        /// </summary>
        public static void CopyPropertiesTo<T, TU>(this T source, TU dest, string[] notCopyProperties = null)
        {
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

            foreach (var sourceProp in sourceProps)
            {
                if (destProps.Any(x => x.Name == sourceProp.Name))
                {
                    // A null notCopyProperties array excludes nothing, because the
                    // null-conditional call yields null.
                    if (notCopyProperties?.FirstOrDefault(x => x == sourceProp.Name) == null)
                    {
                        var p = destProps.First(x => x.Name == sourceProp.Name);
                        if (p.CanWrite)
                        {
                            var value = sourceProp.GetValue(source, null);
                            p.SetValue(dest, value, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The matches are collected into a list first because removing while enumerating the
        /// collection would throw; returns how many were removed.
        /// </summary>
        /// <summary>
        /// Adds the items one by one, in order, to the end of the collection.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> coll, IEnumerable<T> items)
        {
            foreach (var item in items)
                coll.Add(item);
        }

        public static int RemoveAll<T>(this ICollection<T> coll, Func<T, bool> condition)
        {
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var item in itemsToRemove)
            {
                // Each matched element gets its own Remove call, so duplicates are removed one by
                // one; the count returned is the number of matches, not of Remove calls that
                // succeeded.
                coll.Remove(item);
            }

            return itemsToRemove.Count;
        }

        /// <summary>
        /// A missing key gives default(TValue) (null, 0, false), so it cannot be told apart from a
        /// key stored with that default value.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
        {
            TValue v;
            if (dict.TryGetValue(key, out v))
            {
                return v;
            }

            return default(TValue);
        }

        /// <summary>
        /// Merges addDict into dict in place: new keys are added, and existing keys are overwritten
        /// only when overrideKeys is true. Returns true if any key was already present, whether it
        /// was overwritten or not. Example: dict {a:1}, addDict {a:2, b:3}, overrideKeys false
        /// gives dict {a:1, b:3} and returns true.
        /// </summary>
        public static bool AddDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> addDict, bool overrideKeys)
        {
            bool keyAlreadyExist = false;

            foreach (var item in addDict)
            {
                if (dict.ContainsKey(item.Key))
                {
                    if (overrideKeys)
                        dict[item.Key] = item.Value;

                    keyAlreadyExist = true;
                }
                else
                    dict.Add(item.Key, item.Value);
            }

            return keyAlreadyExist;
        }

        /// <summary>
        /// Reports the colliding entries instead of a flag. With overrideKeys they hold the old
        /// values that were replaced; without it they hold the incoming values that were dropped.
        /// Example: dict {a:1}, addDict {a:2}: override leaves {a:2} and returns {a:1}; no override
        /// keeps {a:1} and returns {a:2}.
        /// </summary>
        public static Dictionary<TKey, TValue> AddDictionaryORet<TKey, TValue>(this Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> addDict, bool overrideKeys)
        {
            Dictionary<TKey, TValue> keyAlreadyExist = null;

            foreach (var item in addDict)
            {
                if (dict.ContainsKey(item.Key))
                {
                    // Created lazily, so a merge without any collision returns null rather than an
                    // empty dictionary.
                    if (keyAlreadyExist == null)
                        keyAlreadyExist = new Dictionary<TKey, TValue>();

                    if (overrideKeys)
                    {
                        // The old value is captured before the next line overwrites it.
                        keyAlreadyExist.Add(item.Key, dict[item.Key]);
                        dict[item.Key] = item.Value;
                    }
                    else
                    {
                        keyAlreadyExist.Add(item.Key, item.Value);
                    }
                }
                else
                    dict.Add(item.Key, item.Value);
            }

            return keyAlreadyExist;
        }

        /// <summary>
        /// Lazily yields the first element for each key in source order. HashSet.Add returns false
        /// for a key already seen, so later elements with that key are skipped. Keys are compared
        /// with TKey's default equality.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
        this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var knownKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (knownKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
