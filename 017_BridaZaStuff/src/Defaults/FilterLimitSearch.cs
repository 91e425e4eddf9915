/*
 * One option for a search-result limit, pairing a numeric key with its display text.
 */
using DalbeBex.Resources.Lang.TextDict;
using System.Collections.Generic;

namespace BridaZa.Stuff.Defaults
{
    public class FilterLimitSearch
    {
        public int Key { get; private set; }
        public string Value { get; private set; }

        public FilterLimitSearch(int key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// An iterator that yields six options. Each enumeration creates new objects and looks up
        /// the translated text again, so instances from two enumerations are never reference-equal.
        /// </summary>
        public static IEnumerable<FilterLimitSearch> GetFilterLimitSearchCollection
        {
            get
            {
                yield return new FilterLimitSearch(10, "10");
                yield return new FilterLimitSearch(25, "25");
                yield return new FilterLimitSearch(50, "50");
                yield return new FilterLimitSearch(100, "100");
                yield return new FilterLimitSearch(200, "200");
                // Key -1 marks the "all" option, so callers must treat it as no limit and not as a
                // count.
                yield return new FilterLimitSearch(-1, LanguageDict.GetText("txtAll", null));
            }
        }
    }
}
