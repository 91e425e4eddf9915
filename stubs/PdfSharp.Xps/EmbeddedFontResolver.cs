// Part of the PdfSharp.Xps stand-in: serves PDFsharp the fonts embedded in XPS packages
// (obfuscated .odttf parts are restored as the XPS specification describes).
using System;
using System.Collections.Concurrent;
using System.IO;
using PdfSharp.Fonts;
using PdfSharp.Xps.XpsModel;

namespace PdfSharp.Xps
{
    internal class EmbeddedFontResolver : IFontResolver
    {
        private static readonly ConcurrentDictionary<string, byte[]> Fonts = new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private static readonly object InstallLock = new object();

        public static void Install()
        {
            lock (InstallLock)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new EmbeddedFontResolver();
            }
        }

        /// <summary>Makes a font part of the package known under its part name and gives that name.</summary>
        public static string Register(XpsDocument document, string partName)
        {
            Fonts.GetOrAdd(partName, name =>
            {
                byte[] data = (byte[])document.GetPart(name)?.Clone() ?? throw new FileNotFoundException("Font part missing.", name);
                if (name.EndsWith(".odttf", StringComparison.OrdinalIgnoreCase))
                {
                    string guid = Guid.Parse(Path.GetFileNameWithoutExtension(name)).ToString("N");
                    var key = new byte[16];
                    for (int i = 0; i < 16; i++)
                        key[i] = Convert.ToByte(guid.Substring(i * 2, 2), 16);
                    for (int i = 0; i < 32; i++)
                        data[i] ^= key[15 - (i % 16)];
                }
                return data;
            });
            return partName;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return Fonts.ContainsKey(familyName) ? new FontResolverInfo(familyName, isBold, isItalic) : null;
        }

        public byte[] GetFont(string faceName)
        {
            return Fonts.TryGetValue(faceName, out var data) ? data : null;
        }
    }
}
