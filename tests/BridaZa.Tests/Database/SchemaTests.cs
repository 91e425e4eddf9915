/*
 * Checks that the new-database script "structure_full_v70" declares every table and column the
 * program writes to. These come from the NHibernate mappings (through
 * DatabaseFixture.Configuration), the typed Patients and Documents DataSets, the dictionary table
 * adapters' INSERT commands, and two link tables. The script's create-table bodies are parsed once
 * into a lower-case name-to-body map, and each column is looked up there as a whole word. A second
 * test traces how the update scripts are split into batches and into run-code segments.
 */
using BridaZa.Database.Requests;
using BridaZa.Database.Update;
using KDictionaries.Database.KDictionariesDataSetTableAdapters;
using NHibernate.Cfg;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace BridaZa.Tests.Database
{
    public class SchemaTests
    {
        /// <summary>
        /// ResourceManager.GetString returns null for a name that isn't in the resources, and the
        /// text, possibly empty, for one that is.
        /// </summary>
        private static string Script(string name) =>
            new ResourceManager("BridaZa.Database.Properties.Resources", typeof(RequestQuery).Assembly).GetString(name);

        [Fact]
        public void NewDatabaseScriptHoldsEveryTableAndColumnTheMappingsUse()
        {
            string script = Script("structure_full_v70");
            // Each match runs from "create table name (" up to the first line that reads "    );".
            // Singleline lets ".*?" span lines. Both the name and the body are lower-cased.
            var tables = Regex.Matches(script, @"create table (\w+) \((.*?)\n    \);", RegexOptions.Singleline)
                .ToDictionary(m => m.Groups[1].Value.ToLower(), m => m.Groups[2].Value.ToLower());
            using var db = new DatabaseFixture();
            Configuration cfg = db.Configuration;
            // Class tables and collection tables (such as many-to-many link tables) are both
            // checked. Mappings without a table of their own give null and are skipped.
            foreach (var table in cfg.ClassMappings.Select(c => c.Table).Concat(cfg.CollectionMappings.Select(c => c.CollectionTable)).Where(t => t != null))
            {
                Assert.True(tables.ContainsKey(table.Name.ToLower()), table.Name);
                foreach (var column in table.ColumnIterator)
                    Assert.Matches(@"\b" + column.Name.Trim('[', ']').ToLower() + @"\b", tables[table.Name.ToLower()]);
            }
            // The DataTable names are used as the key without lower-casing, so they must already
            // match the script's lower-case names.
            foreach (System.Data.DataTable table in new BridaZa.Database.Patients().Tables.Cast<System.Data.DataTable>().Concat(new BridaZa.Database.Documents().Tables.Cast<System.Data.DataTable>()))
                foreach (System.Data.DataColumn column in table.Columns)
                    Assert.Matches(@"\b" + column.ColumnName.ToLower() + @"\b", tables[table.TableName]);
            // The dictionaries' adapters insert into their tables, and the lists join the pins and the teams' job titles.
            Type[] types;
            try { types = typeof(KDictTableAdapter<>).Assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var inserts = types
                .Where(IsDictionaryAdapter)
                .Select(t => ((SqlDataAdapter)t.GetProperty("Adapter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Activator.CreateInstance(t))).InsertCommand.CommandText)
                .Append("INSERT INTO [pins] ([id_document], [table_name], [id_user])")
                .Append("INSERT INTO [employee_team_to_dict_job_title] ([ref_team], [ref_dict_job_title])");
            // Group 1 is the bracketed table name. Group 2 is the column list, split on ", "
            // below.
            foreach (Match insert in inserts.Select(sql => Regex.Match(sql, @"INSERT INTO \[(\w+)\] \(([^)]*)\)")))
            {
                Assert.True(tables.ContainsKey(insert.Groups[1].Value), insert.Groups[1].Value);
                foreach (var column in insert.Groups[2].Value.Split(", "))
                    Assert.Matches(@"\b" + column.Trim('[', ']').ToLower() + @"\b", tables[insert.Groups[1].Value]);
            }
            // This guards against the filter finding no adapters at all, which would let the loop
            // above pass empty.
            Assert.Contains(inserts, sql => sql.Contains("[dict_patient_group]"));
            // The chain after v70 has nothing left to change, and the migrations below v70 are not shipped.
            Assert.Equal("", Script("update_v99_to_v100"));
            // GetString gives "" for a resource that exists but is empty, and null for one that
            // doesn't exist.
            Assert.Null(Script("update_v64_to_v65"));
        }

        private static bool IsDictionaryAdapter(Type t)
        {
            // Only concrete, non-generic Components in the same namespace as KDictTableAdapter<>
            // are taken, which leaves out the generic base itself.
            try { return t.Namespace == typeof(KDictTableAdapter<>).Namespace && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType; }
            catch { return false; }
        }

        [Fact]
        public void ScriptsSplitIntoBatchesAndRunCodeSegments()
        {
            string sep = UpdateFacadeBigUglyFunction.SQL_SEPARATOR, run = UpdateFacadeBigUglyFunction.SQL_RUN_CODE;
            // The script is sep A sep "  " sep B run C run.
            string script = sep + "A" + sep + "  " + sep + "B" + run + "C" + run;
            // Splitting on the separator drops the empty leading piece and the blank "  " batch,
            // and keeps the run markers inside batch B.
            Assert.Equal(new[] { "A", "B" + run + "C" + run }, UpdateFacadeBigUglyFunction.SplitBatchSqlScript(script));
            // Splitting on the run marker gives the text before the first marker and "C". The
            // empty piece after the last marker is dropped.
            Assert.Equal(new[] { sep + "A" + sep + "  " + sep + "B", "C" }, UpdateFacadeBigUglyFunction.SplitBatchSqlScriptToRunCode(script));
        }
    }
}
