// Stand-in for Net.Sgoliver.NRtfTree.Core.RtfTree and RtfTreeNode (NRtfTree library, not served
// here): parses RTF text into a tree of groups, keywords, control symbols and text, lets the tree
// be edited and writes it back as RTF. Only the members BridaZa calls.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Net.Sgoliver.NRtfTree.Core
{
    public class RtfTree
    {
        public RtfTreeNode RootNode { get; private set; } = new RtfTreeNode(RtfNodeType.Root, "ROOT", false, 0);

        /// <summary>Parses the text; returns 0, or -1 when the groups are not balanced.</summary>
        public int LoadRtfText(string text)
        {
            RootNode = new RtfTreeNode(RtfNodeType.Root, "ROOT", false, 0);
            var current = RootNode;
            var textRun = new StringBuilder();
            int i = 0;

            void FlushText()
            {
                if (textRun.Length == 0)
                    return;
                current.AppendChild(new RtfTreeNode(RtfNodeType.Text, textRun.ToString(), false, 0));
                textRun.Clear();
            }

            while (i < text.Length)
            {
                char c = text[i];
                if (c == '{')
                {
                    FlushText();
                    var group = new RtfTreeNode(RtfNodeType.Group, "GROUP", false, 0);
                    current.AppendChild(group);
                    current = group;
                    i++;
                }
                else if (c == '}')
                {
                    FlushText();
                    if (current.ParentNode == null)
                        return -1;
                    current = current.ParentNode;
                    i++;
                }
                else if (c == '\\' && i + 1 < text.Length)
                {
                    char n = text[i + 1];
                    if (n == '\\' || n == '{' || n == '}')
                    {
                        textRun.Append(n);
                        i += 2;
                        continue;
                    }
                    FlushText();
                    if (char.IsAsciiLetter(n))
                    {
                        int start = i + 1;
                        i = start;
                        while (i < text.Length && char.IsAsciiLetter(text[i]))
                            i++;
                        string key = text.Substring(start, i - start);
                        int paramStart = i;
                        if (i < text.Length && text[i] == '-')
                            i++;
                        while (i < text.Length && char.IsAsciiDigit(text[i]))
                            i++;
                        bool hasParam = i > paramStart && text[i - 1] != '-';
                        if (!hasParam)
                            i = paramStart;
                        int param = hasParam ? int.Parse(text.Substring(paramStart, i - paramStart), CultureInfo.InvariantCulture) : 0;
                        if (i < text.Length && text[i] == ' ')
                            i++;
                        current.AppendChild(new RtfTreeNode(RtfNodeType.Keyword, key, hasParam, param));
                    }
                    else if (n == '\'' && i + 3 < text.Length)
                    {
                        int value = int.Parse(text.Substring(i + 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        current.AppendChild(new RtfTreeNode(RtfNodeType.Control, "'", true, value));
                        i += 4;
                    }
                    else
                    {
                        current.AppendChild(new RtfTreeNode(RtfNodeType.Control, n.ToString(), false, 0));
                        i += 2;
                    }
                }
                else
                {
                    if (c != '\r' && c != '\n')
                        textRun.Append(c);
                    i++;
                }
            }
            FlushText();
            return current == RootNode ? 0 : -1;
        }

        /// <summary>The tree written back as RTF.</summary>
        public string Rtf => RootNode.Rtf;
    }

    public class RtfTreeNode
    {
        private readonly List<RtfTreeNode> children = new List<RtfTreeNode>();

        public RtfTreeNode(RtfNodeType nodeType, string key, bool hasParameter, int parameter)
        {
            NodeType = nodeType;
            NodeKey = key;
            HasParameter = hasParameter;
            Parameter = parameter;
        }

        public RtfNodeType NodeType { get; set; }

        /// <summary>The keyword or control symbol; for a text node, its text.</summary>
        public string NodeKey { get; set; }

        public bool HasParameter { get; set; }

        public int Parameter { get; set; }

        public RtfTreeNode ParentNode { get; private set; }

        public IList<RtfTreeNode> ChildNodes => children;

        public RtfTreeNode NextSibling
        {
            get
            {
                if (ParentNode == null)
                    return null;
                int index = ParentNode.children.IndexOf(this);
                return index + 1 < ParentNode.children.Count ? ParentNode.children[index + 1] : null;
            }
        }

        public void AppendChild(RtfTreeNode node)
        {
            node.ParentNode?.RemoveChild(node);
            node.ParentNode = this;
            children.Add(node);
        }

        public void RemoveChild(RtfTreeNode node)
        {
            if (children.Remove(node))
                node.ParentNode = null;
        }

        public string Rtf
        {
            get
            {
                var sb = new StringBuilder();
                Write(sb);
                return sb.ToString();
            }
        }

        private void Write(StringBuilder sb)
        {
            switch (NodeType)
            {
                case RtfNodeType.Root:
                    WriteChildren(sb);
                    break;
                case RtfNodeType.Group:
                    sb.Append('{');
                    WriteChildren(sb);
                    sb.Append('}');
                    break;
                case RtfNodeType.Keyword:
                    sb.Append('\\').Append(NodeKey);
                    if (HasParameter)
                        sb.Append(Parameter.ToString(CultureInfo.InvariantCulture));
                    // A keyword ends at a space when text follows it.
                    if (NextSibling?.NodeType == RtfNodeType.Text)
                        sb.Append(' ');
                    break;
                case RtfNodeType.Control:
                    sb.Append('\\').Append(NodeKey);
                    if (NodeKey == "'" && HasParameter)
                        sb.Append(Parameter.ToString("x2", CultureInfo.InvariantCulture));
                    break;
                case RtfNodeType.Text:
                    foreach (char c in NodeKey ?? "")
                    {
                        if (c == '\\' || c == '{' || c == '}')
                            sb.Append('\\');
                        sb.Append(c);
                    }
                    break;
            }
        }

        private void WriteChildren(StringBuilder sb)
        {
            foreach (var child in children)
                child.Write(sb);
        }
    }
}
