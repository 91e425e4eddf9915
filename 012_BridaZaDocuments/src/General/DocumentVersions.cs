using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.Documents.General
{
    /// <summary>
    /// Where the card definitions of a study type stand among the program's resources, under
    /// Resources/DefinicjeKart/{type code}/: Ages.xml, Categories.xml, Therapy.xml and one
    /// {prefix}Sphere_{key}.xml per sphere. A version of 0 or less (-2 for a new study) is the
    /// current one; a stored version has its own folder v{version} where its definitions differ,
    /// else the current ones serve.
    /// </summary>
    public static class DocumentVersions
    {
        public const string DefinitionsFolder = "Resources/DefinicjeKart/";
        private const string SpherePrefix = "Sphere_";

        public static string GetPathForAgeFile(DocumentType type, int version) => GetPath(type, version, "Ages.xml");
        public static string GetPathForCategoryFile(DocumentType type, int version) => GetPath(type, version, "Categories.xml");
        public static string GetPathForTherapyFile(DocumentType type, int version) => GetPath(type, version, "Therapy.xml");

        /// <summary>
        /// The sphere file of a document's variant (the prefix, e.g. KOGS' Group or the KOLD
        /// programme's phone system) where the type has one, else the type's plain sphere file.
        /// </summary>
        public static string GetPathForSphereFile(DocumentType type, string sphereKey, int version, string prefix)
        {
            string path = GetPath(type, version, (prefix ?? "") + SpherePrefix + sphereKey + ".xml");
            if (!string.IsNullOrEmpty(prefix) && !ResourceNames(typeof(DocumentVersions).Assembly).Contains(path.ToLowerInvariant()))
                return GetPath(type, version, SpherePrefix + sphereKey + ".xml");
            return path;
        }

        /// <summary>
        /// The sphere keys of a type, from the sphere files of its current definitions, in order;
        /// files with a prefix (e.g. GroupSphere_A.xml, a study's other path) give their key once.
        /// </summary>
        public static IEnumerable<string> GetSphereKeys(DocumentType type)
        {
            string folder = (DefinitionsFolder + type.Code + "/").ToLowerInvariant();
            string sphere = SpherePrefix.ToLowerInvariant();
            return ResourceNames(typeof(DocumentVersions).Assembly)
                .Where(x => x.StartsWith(folder) && x.IndexOf('/', folder.Length) < 0)
                .Select(x => x.Substring(folder.Length))
                .Where(x => x.Contains(sphere) && x.EndsWith(".xml"))
                .Select(x => x.Substring(x.IndexOf(sphere) + sphere.Length, x.Length - x.IndexOf(sphere) - sphere.Length - 4).ToUpperInvariant())
                .Distinct()
                .OrderBy(x => x, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// The pack URI of a definition path given relative to the definitions folder.
        /// </summary>
        public static Uri CreateUriToDefinition(string path, string baseUri)
        {
            string relative = path.StartsWith(DefinitionsFolder) ? path.Substring(DefinitionsFolder.Length) : path;
            return new Uri(new Uri(baseUri, UriKind.Absolute), relative);
        }

        /// <summary>
        /// Opens a resource of the assembly of the given type (this program's when none), by its
        /// path in the project, e.g. Resources/DefinicjeKart/KOJR/Sphere_A.xml.
        /// </summary>
        public static Stream StreamFromResource(string path, Type type = null)
        {
            return StreamFromResource(path, (type ?? typeof(DocumentVersions)).Assembly);
        }

        private static Stream StreamFromResource(string path, Assembly assembly)
        {
            var stream = new ResourceManager(assembly.GetName().Name + ".g", assembly).GetStream(path.Replace('\\', '/').ToLowerInvariant());
            if (stream == null)
                throw new FileNotFoundException("Brak definicji karty w zasobach programu.", path);
            return stream;
        }

        /// <summary>
        /// Opens a resource given by its pack URI (pack://application:,,,/Assembly;component/path).
        /// </summary>
        public static Stream StreamFromResource(Uri uri)
        {
            string local = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            int component = local.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            string assemblyName = component < 0 ? null : local.Substring(0, component);
            string path = component < 0 ? local : local.Substring(component + ";component/".Length);
            var assembly = assemblyName == null ? typeof(DocumentVersions).Assembly : Assembly.Load(new AssemblyName(assemblyName));
            return StreamFromResource(path, assembly);
        }

        private static string GetPath(DocumentType type, int version, string file)
        {
            string folder = DefinitionsFolder + type.Code + "/";
            if (version > 0)
            {
                string versioned = folder + "v" + version + "/" + file;
                if (ResourceNames(typeof(DocumentVersions).Assembly).Contains(versioned.ToLowerInvariant()))
                    return versioned;
            }
            return folder + file;
        }

        private static HashSet<string> _resourceNames;

        private static HashSet<string> ResourceNames(Assembly assembly)
        {
            if (_resourceNames != null)
                return _resourceNames;
            var names = new HashSet<string>();
            using (var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            {
                if (stream != null)
                    using (var reader = new ResourceReader(stream))
                        foreach (DictionaryEntry entry in reader)
                            names.Add((string)entry.Key);
            }
            return _resourceNames = names;
        }
    }
}
