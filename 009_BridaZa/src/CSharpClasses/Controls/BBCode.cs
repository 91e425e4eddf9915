namespace CSharpClasses.Controls
{
    using System;
    using System.Diagnostics;
    using System.Windows.Documents;
    using System.Windows.Navigation;

    /// <summary>
    /// Parses a small bracket markup: [b], [i], [u], [url=...], [br]; a closing tag ends the
    /// current nesting level and unknown tags are dropped while their text is kept.
    /// </summary>
    public class BBCode
    {
        // here we store the position in the text
        private static int _forTextPos;

        // this is a recursively called method
        private static Inline Convert(string text)
        {
            // Past the end of the text: the position still advances so the caller's loop ends,
            // returning an empty run.
            if (_forTextPos > text.Length)
            {
                _forTextPos++;
                return new Run();
            }
            // Shared static position, so parsing is not re-entrant and one conversion at a time is
            // assumed.
            int startPos = text.IndexOf('[', _forTextPos);

            // here is some plain text before a tag starts
            // or no tag was found at all
            if (startPos - _forTextPos != 0)
            {
                string strRun;

                // startPos is -1 when no further "[" exists; the else branch then takes the rest
                // of the text. Example: "ab[b]c" at position 0 returns "ab" and stops at 2.
                if (startPos > 0)
                {
                    strRun = text.Substring(_forTextPos, startPos - _forTextPos);
                    _forTextPos = startPos;
                }
                else
                {
                    // no tag found so take all the rest of the text
                    strRun = text.Substring(_forTextPos);
                    _forTextPos = text.Length;
                }
                return new Run(strRun);
            }

            // okay, there is no plain text, so let's find the tag
            int endPos = text.IndexOf(']', startPos);
            // An unclosed "[" is treated as a one-character tag of length zero, so the position
            // still moves past it.
            if (endPos < 0)
            {
                endPos = startPos + 1;
            }

            // Tags compare case-insensitively; [B] and [b] are the same.
            string rawTag = text.Substring(startPos + 1, endPos - startPos - 1);
            string tag = rawTag.ToLower();

            // line break
            if (tag == "br")
            {
                _forTextPos = endPos + 1;
                return new LineBreak();
            }

            // A closing tag returns an empty run, which ends the Convert call that the opening tag
            // started; its name is not matched against the opener.
            if ((tag.Length > 0) && (tag[0] == '/'))
            {
                _forTextPos = endPos + 1;

                if (tag == "/br")
                {
                    return new LineBreak();
                }

                return new Run();
            }

            _forTextPos = endPos + 1;

            Inline inline;

            if (tag.Length > 4 && tag.Substring(0, 4) == "url=")
            {
                // Only the next inline becomes the link text. A target that is not a valid URI
                // leaves the link without an address.
                Hyperlink hyper = new Hyperlink(Convert(text));
                Uri uri;
                if (Uri.TryCreate(rawTag.Substring(4), UriKind.RelativeOrAbsolute, out uri))
                    hyper.NavigateUri = uri;
                hyper.RequestNavigate += hyper_RequestNavigate;
                inline = hyper;
            }
            else
            {
                switch (tag)
                {
                    case "b":
                        inline = new Bold(Convert(text));
                        break;
                    case "i":
                        inline = new Italic(Convert(text));
                        break;
                    case "u":
                        inline = new Underline(Convert(text));
                        break;
                    default:
                        inline = Convert(text);
                        break;
                }
            }
            return inline;
        }

        /// <summary>
        /// hyper_RequestNavigate
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private static void hyper_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Uri uri = e.Uri;
            // Only absolute http, https and mailto links are opened; anything else is ignored and
            // left unhandled.
            if (uri == null || !uri.IsAbsoluteUri)
            {
                return;
            }

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeMailto)
            {
                return;
            }

            Process.Start(uri.AbsoluteUri);
            e.Handled = true;
        }

        /// <summary>
        /// Converts BBCode to a inline (framework element) for further processing in a RichTextBox
        /// </summary>
        /// <param name="inlines">inline</param>
        /// <param name="text">text</param>
        public static void ConvertBBCodeToInline(InlineCollection inlines, string text)
        {
            if (inlines == null)
            {
                return;
            }

            // Existing inlines are replaced, not appended to.
            inlines.Clear();
            _forTextPos = 0;
            // Each Convert call consumes at least one character, so the loop always finishes.
            while (_forTextPos < text.Length)
            {
                inlines.Add(BBCode.Convert(text));
            }
        }
    }
}
