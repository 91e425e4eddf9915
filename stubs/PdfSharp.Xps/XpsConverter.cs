// Stand-in for PdfSharp.Xps.XpsConverter of PdfSharp.Xps (not served here): draws the pages of one
// fixed document of an XPS package into a PDF file with the served PDFsharp. It draws what WPF's
// XPS writer puts on a page: canvases with transforms and clips, paths with solid or image fills and
// strokes, and glyph runs in the package's embedded fonts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Xps.XpsModel;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        /// <summary>XPS measures in 1/96 inch, PDF in points (1/72 inch).</summary>
        private const double XpsToPoint = 72.0 / 96.0;

        /// <summary>
        /// Writes the fixed document number docIndex of the package as a PDF file, one PDF page per
        /// fixed page, of the same size.
        /// </summary>
        public static void Convert(XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            EmbeddedFontResolver.Install();
            using (var pdf = new PdfDocument())
            {
                foreach (string pageName in xpsDocument.Documents[docIndex])
                {
                    XElement fixedPage = xpsDocument.GetXml(pageName);
                    PdfPage page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(Number(fixedPage, "Width", 816) * XpsToPoint);
                    page.Height = XUnit.FromPoint(Number(fixedPage, "Height", 1056) * XpsToPoint);
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        gfx.ScaleTransform(XpsToPoint);
                        new PageRenderer(xpsDocument, pageName, gfx).RenderContainer(fixedPage, new Dictionary<string, XElement>());
                    }
                }
                pdf.Save(pdfFilename);
            }
        }

        internal static double Number(XElement e, string name, double defaultValue)
        {
            string value = (string)e.Attribute(name);
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture);
        }

        private class PageRenderer
        {
            private readonly XpsDocument _doc;
            private readonly string _pageName;
            private readonly XGraphics _gfx;

            public PageRenderer(XpsDocument doc, string pageName, XGraphics gfx)
            {
                _doc = doc;
                _pageName = pageName;
                _gfx = gfx;
            }

            public void RenderContainer(XElement container, Dictionary<string, XElement> resources)
            {
                resources = ReadResources(container, resources);
                foreach (XElement child in container.Elements().Where(c => !c.Name.LocalName.Contains('.')))
                {
                    XGraphicsState state = _gfx.Save();
                    ApplyTransformAndClip(child, resources);
                    switch (child.Name.LocalName)
                    {
                        case "Canvas":
                            RenderContainer(child, resources);
                            break;
                        case "Path":
                            RenderPath(child, resources);
                            break;
                        case "Glyphs":
                            RenderGlyphs(child, resources);
                            break;
                    }
                    _gfx.Restore(state);
                }
            }

            private Dictionary<string, XElement> ReadResources(XElement container, Dictionary<string, XElement> inherited)
            {
                XElement dictionary = Property(container, "Resources")?.Elements().FirstOrDefault();
                if (dictionary == null)
                    return inherited;
                var resources = new Dictionary<string, XElement>(inherited);
                string source = (string)dictionary.Attribute("Source");
                if (source != null)
                {
                    string part = XpsDocument.Resolve(_pageName, source);
                    dictionary = _doc.GetXml(part);
                }
                foreach (XElement item in dictionary.Elements())
                {
                    string key = item.Attributes().FirstOrDefault(a => a.Name.LocalName == "Key")?.Value;
                    if (key != null)
                        resources[key] = item;
                }
                return resources;
            }

            private static XElement Property(XElement e, string property)
            {
                return e.Elements().FirstOrDefault(c => c.Name.LocalName == e.Name.LocalName + "." + property);
            }

            /// <summary>The value of an attribute or property element, with {StaticResource key} looked up.</summary>
            private static object Value(XElement e, string property, Dictionary<string, XElement> resources)
            {
                string text = (string)e.Attribute(property);
                if (text != null)
                {
                    if (text.StartsWith("{StaticResource", StringComparison.Ordinal))
                    {
                        string key = text.Substring(15).TrimEnd('}').Trim();
                        return resources.TryGetValue(key, out var resource) ? resource : null;
                    }
                    return text;
                }
                return Property(e, property)?.Elements().FirstOrDefault();
            }

            private void ApplyTransformAndClip(XElement e, Dictionary<string, XElement> resources)
            {
                object transform = Value(e, "RenderTransform", resources);
                if (transform != null)
                    _gfx.MultiplyTransform(Matrix(transform), XMatrixOrder.Prepend);
                object clip = Value(e, "Clip", resources);
                if (clip != null)
                    _gfx.IntersectClip(Geometry(clip, resources));
            }

            private static XMatrix Matrix(object transform)
            {
                string text = transform as string ?? (string)((XElement)transform).Attribute("Matrix");
                double[] m = Numbers(text);
                return new XMatrix(m[0], m[1], m[2], m[3], m[4], m[5]);
            }

            private void RenderPath(XElement path, Dictionary<string, XElement> resources)
            {
                object data = Value(path, "Data", resources);
                if (data == null)
                    return;
                XGraphicsPath geometry = Geometry(data, resources);
                object fill = Value(path, "Fill", resources);
                // Only a solid color becomes a brush or pen in this stub, so a gradient or visual
                // brush paints nothing (an ImageBrush is drawn separately below); PdfSharp.Xps
                // draws gradient brushes as PDF shadings.
                XBrush brush = SolidBrush(fill, path);
                XPen pen = null;
                object stroke = Value(path, "Stroke", resources);
                XBrush strokeBrush = SolidBrush(stroke, path);
                if (strokeBrush is XSolidBrush solidStroke)
                    pen = new XPen(solidStroke.Color, Number(path, "StrokeThickness", 1));
                if (brush != null || pen != null)
                    _gfx.DrawPath(pen, brush, geometry);
                if (fill is XElement imageBrush && imageBrush.Name.LocalName == "ImageBrush")
                    DrawImageBrush(imageBrush, geometry);
            }

            private void DrawImageBrush(XElement imageBrush, XGraphicsPath geometry)
            {
                byte[] data = _doc.GetPart(XpsDocument.Resolve(_pageName, imageBrush.Attribute("ImageSource").Value));
                if (data == null)
                    return;
                XImage image;
                try
                {
                    image = XImage.FromStream(new MemoryStream(data));
                }
                catch (Exception)
                {
                    // An image format PDFsharp does not read is left out of the page.
                    return;
                }
                double[] viewport = Numbers((string)imageBrush.Attribute("Viewport"));
                XGraphicsState state = _gfx.Save();
                _gfx.IntersectClip(geometry);
                string transform = (string)imageBrush.Attribute("Transform");
                if (transform != null)
                    _gfx.MultiplyTransform(Matrix(transform), XMatrixOrder.Prepend);
                _gfx.DrawImage(image, viewport[0], viewport[1], viewport[2], viewport[3]);
                _gfx.Restore(state);
            }

            private static XBrush SolidBrush(object brush, XElement owner)
            {
                string color = brush as string;
                if (brush is XElement element)
                {
                    if (element.Name.LocalName != "SolidColorBrush")
                        return null;
                    color = (string)element.Attribute("Color");
                }
                if (string.IsNullOrEmpty(color) || !color.StartsWith("#"))
                    return null;
                uint argb = uint.Parse(color.Substring(1), NumberStyles.HexNumber);
                if (color.Length == 7)
                    argb |= 0xFF000000;
                double opacity = Number(owner, "Opacity", 1);
                var c = XColor.FromArgb((int)((argb >> 24) * opacity), (int)((argb >> 16) & 0xFF), (int)((argb >> 8) & 0xFF), (int)(argb & 0xFF));
                return new XSolidBrush(c);
            }

            private void RenderGlyphs(XElement glyphs, Dictionary<string, XElement> resources)
            {
                string text = (string)glyphs.Attribute("UnicodeString");
                if (string.IsNullOrEmpty(text))
                    return;
                if (text.StartsWith("{}"))
                    text = text.Substring(2);
                XBrush brush = SolidBrush(Value(glyphs, "Fill", resources), glyphs);
                if (brush == null)
                    return;
                string simulations = (string)glyphs.Attribute("StyleSimulations") ?? "";
                XFontStyleEx style = (simulations.Contains("Bold") ? XFontStyleEx.Bold : XFontStyleEx.Regular)
                                     | (simulations.Contains("Italic") ? XFontStyleEx.Italic : XFontStyleEx.Regular);
                string family = EmbeddedFontResolver.Register(_doc, XpsDocument.Resolve(_pageName, glyphs.Attribute("FontUri").Value));
                double emSize = Number(glyphs, "FontRenderingEmSize", 12);
                var font = new XFont(family, emSize, style);
                double x = Number(glyphs, "OriginX", 0), y = Number(glyphs, "OriginY", 0);

                // With one index entry per character the advances given there place each character;
                // otherwise the run is drawn as one string.
                string[] indices = ((string)glyphs.Attribute("Indices") ?? "").Split(';');
                if (indices.Length != text.Length || indices.Any(i => i.Contains('(')))
                {
                    _gfx.DrawString(text, font, brush, x, y);
                    return;
                }
                for (int i = 0; i < text.Length; i++)
                {
                    string[] parts = indices[i].Split(',');
                    string ch = text[i].ToString();
                    _gfx.DrawString(ch, font, brush, x, y);
                    x += parts.Length > 1 && parts[1].Length > 0
                        ? double.Parse(parts[1], CultureInfo.InvariantCulture) * emSize / 100.0
                        : _gfx.MeasureString(ch, font).Width;
                }
            }

            private XGraphicsPath Geometry(object geometry, Dictionary<string, XElement> resources)
            {
                if (geometry is string text)
                    return PathMarkup.Parse(text, XMatrix.Identity);
                var element = (XElement)geometry;
                string transform = (string)element.Attribute("Transform");
                XMatrix matrix = transform != null ? Matrix(transform) : XMatrix.Identity;
                string figures = (string)element.Attribute("Figures");
                XGraphicsPath path = figures != null ? PathMarkup.Parse(figures, matrix) : new XGraphicsPath();
                foreach (XElement figure in element.Elements().Where(f => f.Name.LocalName == "PathFigure"))
                    PathMarkup.AddFigure(path, figure, matrix);
                if ((string)element.Attribute("FillRule") == "NonZero")
                    path.FillMode = XFillMode.Winding;
                return path;
            }
        }

        internal static double[] Numbers(string text)
        {
            return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
