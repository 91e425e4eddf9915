// Stand-in for Net.Sgoliver.NRtfTree.Util.RtfDocument and RtfTextFormat (NRtfTree library, not
// served here): builds a plain RTF document from formatted text runs and new lines. Only the
// members BridaZa calls.
using System.Globalization;
using System.Text;

namespace Net.Sgoliver.NRtfTree.Util
{
    public class RtfTextFormat
    {
        public bool bold;
        public bool italic;
        public bool underline;
    }

    public class RtfDocument
    {
        private readonly StringBuilder body = new StringBuilder();
        private readonly string path;
        private readonly Encoding encoding;

        public RtfDocument(string path, Encoding encoding)
        {
            this.path = path;
            this.encoding = encoding;
        }

        public void AddText(string text, RtfTextFormat format)
        {
            body.Append('{');
            if (format.bold) body.Append("\\b");
            if (format.italic) body.Append("\\i");
            if (format.underline) body.Append("\\ul");
            if (format.bold || format.italic || format.underline) body.Append(' ');
            foreach (char c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}')
                    body.Append('\\').Append(c);
                else if (c > 127)
                    body.Append("\\u").Append(((int)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                else
                    body.Append(c);
            }
            body.Append('}');
        }

        public void AddNewLine()
        {
            body.Append("\\par ");
        }

        public string GenerateRtf()
        {
            return "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}" + body + "}";
        }

        /// <summary>Writes the document to the file given when it was created.</summary>
        public void Close()
        {
            System.IO.File.WriteAllText(path, GenerateRtf(), encoding);
        }
    }
}
