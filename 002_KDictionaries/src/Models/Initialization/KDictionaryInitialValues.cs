/*
 * Loads initial dictionary values from a JSON resource embedded in the assembly. The file holds
 * three packages, Common, Kindergarten and School. A chosen package is merged over Common one
 * group at a time through reflection. The AddRowsTo overloads then copy one group of the merged
 * package into its typed data table as new rows, doing nothing when that group is null. The public
 * fields here are filled by Newtonsoft.Json, which matches JSON property names to field names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using static KDictionaries.Database.KDictionariesDataSet;
using KDictionaries.ViewModels.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace KDictionaries.Models.Initialization
{
    /// <summary>
    /// Each public IEnumerable&lt;&gt; field is one group, and GetGroupsFields finds them by
    /// reflection, so the merge covers any group added as such a field.
    /// </summary>
    public class InitialDataGroupsPackage
    {
        public class PatientGroupsValues
        {
            public string Name;
            /// <summary>
            /// Nullable so that a value missing from the file can be told apart from false;
            /// AddRowsTo treats null as true.
            /// </summary>
            public bool? Enabled;
        }

        public class AgeGroupsValues
        {
            public string Name;
            /// <summary>
            /// The ages are kept as text here and turned into integers by AgeConverter.ConvertBack
            /// when rows are added.
            /// </summary>
            public string AgeFrom;
            public string AgeTo;
        }

        public class SpecialitiesValues
        {
            public string Name;
        }
        public class JobTitlesValues
        {
            public string Name;
            public int Kind;
        }

        public IEnumerable<PatientGroupsValues> PatientGroups;
        public IEnumerable<AgeGroupsValues> AgeGroups;
        public IEnumerable<SpecialitiesValues> Specialities;
        public IEnumerable<JobTitlesValues> JobTitles;

        /// <summary>
        /// Return Type.GetFields where fields are IEnumerable<>
        /// </summary>
        public static FieldInfo[] GetGroupsFields()
        {
            // GetGenericTypeDefinition throws for a non-generic type, so every public field of
            // this class must have a generic type.
            var gFields = typeof(InitialDataGroupsPackage).GetFields()
                .Where(x => x.FieldType.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return gFields.ToArray();
        }
    }

    public class DictionariesInitialDataFile
    {
        public InitialDataGroupsPackage Common;
        public InitialDataGroupsPackage Kindergarten;
        public InitialDataGroupsPackage School;
    }

    public static class KDictionaryInitialValues
    {
        /// <summary>
        /// Read the whole initial values file
        /// </summary>
        public static DictionariesInitialDataFile ReadDataFile()
        {
            string ReadedFile = null;
            // GetManifestResourceStream returns null when no resource has this name, and the
            // StreamReader constructor then throws.
            using (Stream ResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("KDictionaries.Resources.DictionariesInitialData.json"))
            using (StreamReader ResourceStreamReader = new StreamReader(ResourceStream))
                ReadedFile = ResourceStreamReader.ReadToEnd();

            return JsonConvert.DeserializeObject<DictionariesInitialDataFile>(ReadedFile);
        }

        /// <summary>
        /// Read initial values and return them merged with Common package
        /// </summary>
        public static InitialDataGroupsPackage ReadDataFile(InitialPackageKind packageKind)
        {
            // The file is read and parsed again on every call, so the returned object is new and
            // changing it affects no other caller.
            var data = ReadDataFile();

            var common = data.Common;
            InitialDataGroupsPackage kind;
            switch (packageKind)
            {
                case InitialPackageKind.Kindergarten: kind = data.Kindergarten; break;
                case InitialPackageKind.School:       kind = data.School;       break;
                // None skips the merge and returns Common as parsed.
                case InitialPackageKind.None:         return common;
                default:                              throw new Exception("Unknown InitialPackageKind");
            }

            var gFields = InitialDataGroupsPackage.GetGroupsFields();
            // A non-null group from the chosen package replaces the whole Common group rather than
            // being appended to it. Example: Common AgeGroups [a,b] and School AgeGroups [c] give
            // [c]. If School JobTitles is null, Common's job titles are kept.
            foreach (var field in gFields)
            {
                // kind must not be null: GetValue on an instance field with a null target throws,
                // so the file must contain the chosen package.
                var kindValue = field.GetValue(kind);
                if (kindValue == null)
                    continue;

                field.SetValue(common, kindValue);
            }

            return common;
        }

        /// <summary>
        /// Help to add rows to DB
        /// </summary>
        public static void AddRowsTo(dict_age_groupDataTable dest, InitialDataGroupsPackage source)
        {
            if (source.AgeGroups == null) return;
            AgeConverter ac = new AgeConverter();

            foreach (var item in source.AgeGroups)
            {
                var row = dest.Newdict_age_groupRow();
                row.name = item.Name;
                // Both bounds go through the same converter, and its object result is cast to int.
                row.age_from = (int)ac.ConvertBack(item.AgeFrom, null, null, null);
                row.age_to = (int)ac.ConvertBack(item.AgeTo, null, null, null);
                dest.Adddict_age_groupRow(row);
            }
        }

        /// <summary>
        /// Help to add rows to DB
        /// </summary>
        public static void AddRowsTo(dict_job_titleDataTable dest, InitialDataGroupsPackage source)
        {
            if (source.JobTitles == null) return;

            foreach (var item in source.JobTitles)
            {
                var row = dest.Newdict_job_titleRow();
                row.name = item.Name;
                // Kind is copied from the file unchanged.
                row.kind = item.Kind;
                // Active, as a job title added in the dictionary is.
                row.status = 1;
                dest.Adddict_job_titleRow(row);
            }
        }

        /// <summary>
        /// Help to add rows to DB
        /// </summary>
        public static void AddRowsTo(DictPatientGroupDataTable dest, InitialDataGroupsPackage source)
        {
            if (source.PatientGroups == null) return;

            foreach (var item in source.PatientGroups)
            {
                var row = dest.NewDictPatientGroupRow();
                row.name = item.Name;
                // A group with no Enabled value in the file starts enabled, as a new group does.
                row.enabled = item.Enabled ?? true;
                // Seeded groups get the local time at which they were added to the table.
                row.create_time = DateTime.Now;
                dest.AddDictPatientGroupRow(row);
            }
        }

        /// <summary>
        /// Help to add rows to DB
        /// </summary>
        public static void AddRowsTo(DictSpecialityDataTable dest, InitialDataGroupsPackage source)
        {
            if (source.Specialities == null) return;

            foreach (var item in source.Specialities)
            {
                var row = dest.NewDictSpecialityRow();
                // Only the name is set; every other column keeps the table's default.
                row.name = item.Name;
                dest.AddDictSpecialityRow(row);
            }
        }
    }
}
