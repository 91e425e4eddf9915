/*
 * Turns BBCode-style text into WPF inlines. Plain text becomes Runs and [br] becomes a LineBreak.
 * [b], [i], [u] and [url=...] wrap the next inline in Bold, Italic, Underline or a Hyperlink.
 * ConvertBBCodeToInline resets a static read position and calls Convert until the text is used up;
 * each Convert call reads one piece from that position, advances it, and recurses once for tagged
 * content.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

using DalbeBex.Webservice;
using System.Windows.Navigation;

namespace DalbeBex.Controls
{
    public static class BBCode
    {
        /// <summary>
        /// Read position into the text, shared by every call; ConvertBBCodeToInline sets it to 0
        /// before each conversion.
        /// </summary>
        private static int _forTextPos;

        private static Inline Convert(string text)
        {
            if (_forTextPos > text.Length)
            {
                _forTextPos++;
                return new Run();
            }
            string str;
            var pos = text.IndexOf('[', _forTextPos);

            // Text before the next '[' is returned as one Run; when no '[' remains, all remaining
            // text is returned.
            if (pos - _forTextPos != 0)
            {
                if (pos > 0)
                {
                    str = text.Substring(_forTextPos, pos - _forTextPos);
                    _forTextPos = pos;
                }
                else
                {
                    str = text.Substring(_forTextPos);
                    _forTextPos = text.Length;
                }
                return new Run(str);
            }

            // Without a closing ']' the tag name comes out empty and reading resumes two
            // characters past the '['.
            var forPos = text.IndexOf(']', pos);
            if(forPos <0)
            {
                forPos = pos+1;
            }
            // Lower-cased, so [B] and [b] match alike.
            var bbTagLower = text.Substring(pos+1, forPos- pos-1).ToLower();
            if(bbTagLower=="br")
            {
                _forTextPos = forPos+1 ;
                return new LineBreak();
            }
            // Closing tags end nothing, since each opening tag wraps only the single inline read
            // right after it: '[b]hi[/b]' gives Bold(Run 'hi'), then an empty Run for '[/b]'.
            if(bbTagLower.Length > 0 && bbTagLower[0] =='/')
            {
                _forTextPos = forPos+1;
                if(bbTagLower == "/br")
                {

                    return new LineBreak();
                }
                return new Run();
            }

            _forTextPos = forPos +1;
            Inline result;
            // The address comes from the original tag text, so letter case in the URL is kept.
            if(bbTagLower.Length >4 && bbTagLower.Substring(0,4) =="url=")
            {
                var url = text.Substring(pos + 5, forPos - pos - 5);
                var hyper = new Hyperlink(Convert(text));
                Uri uri;
                // Only an absolute URI is set; otherwise the link gets no NavigateUri but still
                // wraps its content.
                if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    hyper.NavigateUri = uri;
                }
                hyper.RequestNavigate += hyper_RequestNavigate;

                  result = hyper;
            }
            else
            {
                switch (bbTagLower)
                {

                    case "b":
                        result= new Bold(Convert(text));
                        break;
                    case "i":
                        result= new Italic(Convert(text));
                        break;
                    case "u":
                        result= new Underline(Convert(text));
                        break;
                    // Unknown tags are dropped and the following inline is returned unwrapped.
                    default:
                        result= Convert(text);
                        break;
                }
            }
            return result;
        }


        private static void hyper_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            WebPage.OpenPage(e.Uri.ToString());
        }
        public static void ConvertBBCodeToInline(InlineCollection inlines, string text)
        {
            if(inlines == null)
            {
                return;
            }
            inlines.Clear();

            if(string.IsNullOrEmpty(text))
            {
                return;
            }

            _forTextPos = 0;
            while (_forTextPos < text.Length)
            {
                inlines.Add(Convert(text));
            }
        }

    }
}
