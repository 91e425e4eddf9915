// Stand-in for PdfSharp.Xps.XpsModel.XpsDocument of PdfSharp.Xps (not served here): reads the
// fixed documents and pages of an XPS package (a zip of XAML parts).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace PdfSharp.Xps.XpsModel
{
    public class XpsDocument
    {
        private readonly Dictionary<string, byte[]> _parts = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Page part names of each fixed document, in order.</summary>
        internal List<List<string>> Documents { get; } = new List<List<string>>();

        public static XpsDocument Open(Stream stream)
        {
            stream.Position = 0;
            var document = new XpsDocument();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                // A part may be stored in pieces named "name/[0].piece", "name/[1].last.piece".
                foreach (var group in zip.Entries.GroupBy(e => PartName(e.FullName)))
                {
                    var data = new MemoryStream();
                    foreach (var entry in group.OrderBy(e => e.FullName, StringComparer.Ordinal))
                        using (var s = entry.Open())
                            s.CopyTo(data);
                    document._parts[group.Key] = data.ToArray();
                }
            }
            document.ReadStructure();
            return document;
        }

        private static string PartName(string entryName)
        {
            string name = "/" + entryName.Replace('\\', '/');
            int piece = name.LastIndexOf("/[", StringComparison.Ordinal);
            if (piece > 0 && name.EndsWith(".piece", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, piece);
            return Uri.UnescapeDataString(name);
        }

        private void ReadStructure()
        {
            XElement rels = GetXml("/_rels/.rels");
            string sequence = rels?.Elements().FirstOrDefault(r => ((string)r.Attribute("Type") ?? "").EndsWith("/fixedrepresentation"))?.Attribute("Target")?.Value;
            if (sequence == null)
                throw new InvalidDataException("The package holds no fixed document sequence.");
            sequence = Resolve("/", sequence);
            foreach (XElement docRef in GetXml(sequence).Elements().Where(e => e.Name.LocalName == "DocumentReference"))
            {
                string docName = Resolve(sequence, docRef.Attribute("Source").Value);
                Documents.Add(GetXml(docName).Elements().Where(e => e.Name.LocalName == "PageContent")
                    .Select(p => Resolve(docName, p.Attribute("Source").Value)).ToList());
            }
        }

        /// <summary>Part name of a reference made from the given part.</summary>
        internal static string Resolve(string fromPart, string reference)
        {
            // A font reference may name a face of a collection after '#'; the part is the same.
            int fragment = reference.IndexOf('#');
            if (fragment >= 0)
                reference = reference.Substring(0, fragment);
            if (reference.StartsWith("/"))
                return Uri.UnescapeDataString(reference);
            var baseUri = new Uri(new Uri("pack://x"), fromPart);
            return Uri.UnescapeDataString(new Uri(baseUri, reference).AbsolutePath);
        }

        internal byte[] GetPart(string name) => _parts.TryGetValue(name, out var data) ? data : null;

        internal XElement GetXml(string name)
        {
            byte[] data = GetPart(name);
            return data == null ? null : XDocument.Load(new MemoryStream(data)).Root;
        }
    }
}
