/*
 * Builds the filter look-ups from the patient group and speciality tables, read through the typed
 * adapters on the caller's connection and transaction. Each public method fills a fresh typed
 * table, turns its rows into (id, name) pairs and passes them to Create, which starts the
 * dictionary with the emptyText entry.
 */
using BridaZa.Stuff.Providers.Database;
using KDictionaries.Database;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using System.Collections.Generic;
using System.Linq;

namespace KDictionaries.DataSources
{
    /// <summary>
    /// Look-up lists (id to name) that the list screens offer in their filters. The first entry,
    /// id -1, is the "any" choice, so a filter value below 0 means no filter.
    /// </summary>
    public static class Dictionaries
    {
        public static Dictionary<int, string> CreatePatientGroupDictionary(IConnectionParameters conn, string emptyText)
        {
            var table = new KDictionariesDataSet.DictPatientGroupDataTable();
            using (var adapter = new DictPatientGroupTableAdapter { Connection = conn.Connection, Transaction = conn.Transaction })
                adapter.Fill(table);
            // The IsNull test must come first because the enabled getter throws
            // StrongTypingException on DBNull. Rows with a NULL enabled value are left out, and so
            // are disabled ones.
            return Create(emptyText, table.Where(x => !x.IsNull("enabled") && x.enabled).Select(x => (x.id, x.name)));
        }

        public static Dictionary<int, string> CreateSpecialityDictionary(IConnectionParameters conn, string emptyText)
        {
            var table = new KDictionariesDataSet.DictSpecialityDataTable();
            using (var adapter = new DictSpecialityTableAdapter { Connection = conn.Connection, Transaction = conn.Transaction })
                adapter.Fill(table);
            return Create(emptyText, table.Select(x => (x.id, x.name)));
        }

        private static Dictionary<int, string> Create(string emptyText, IEnumerable<(int Id, string Name)> items)
        {
            var result = new Dictionary<int, string> { { -1, emptyText } };
            // Items go in by name order. A later duplicate id overwrites the earlier name, and a
            // stored id of -1 would replace emptyText.
            foreach (var (id, name) in items.OrderBy(x => x.Name))
                result[id] = name;
            return result;
        }
    }
}
