// Part of the PdfSharp.Xps stand-in: reads XPS path geometry (the abbreviated syntax and
// PathFigure elements) into a PDFsharp path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;

namespace PdfSharp.Xps
{
    internal static class PathMarkup
    {
        public static XGraphicsPath Parse(string data, XMatrix matrix)
        {
            var path = new PointPath(new XGraphicsPath { FillMode = XFillMode.Alternate }, matrix);
            var tokens = Tokenize(data);
            int i = 0;
            char command = 'M';
            XPoint current = new XPoint(), start = new XPoint(), lastControl = new XPoint();
            bool figureOpen = false;

            double Next() => double.Parse(tokens[i++], CultureInfo.InvariantCulture);
            bool NumberNext() => i < tokens.Count && !char.IsLetter(tokens[i][0]);

            while (i < tokens.Count)
            {
                if (char.IsLetter(tokens[i][0]))
                    command = tokens[i++][0];
                bool relative = char.IsLower(command);
                XPoint Point()
                {
                    double x = Next(), y = Next();
                    return relative ? new XPoint(current.X + x, current.Y + y) : new XPoint(x, y);
                }
                switch (char.ToUpperInvariant(command))
                {
                    case 'F':
                        path.Path.FillMode = Next() == 1 ? XFillMode.Winding : XFillMode.Alternate;
                        break;
                    case 'M':
                        current = start = Point();
                        path.StartFigure();
                        figureOpen = true;
                        // Further pairs after a move are lines.
                        command = relative ? 'l' : 'L';
                        break;
                    case 'L':
                        var to = Point();
                        path.AddLine(current, to);
                        current = lastControl = to;
                        break;
                    case 'H':
                        var h = new XPoint(relative ? current.X + Next() : Next(), current.Y);
                        path.AddLine(current, h);
                        current = h;
                        break;
                    case 'V':
                        var v = new XPoint(current.X, relative ? current.Y + Next() : Next());
                        path.AddLine(current, v);
                        current = v;
                        break;
                    case 'C':
                        XPoint c1 = Point(), c2 = Point(), end = Point();
                        path.AddBezier(current, c1, c2, end);
                        lastControl = c2;
                        current = end;
                        break;
                    case 'S':
                        XPoint s1 = new XPoint(2 * current.X - lastControl.X, 2 * current.Y - lastControl.Y);
                        XPoint s2 = Point(), sEnd = Point();
                        path.AddBezier(current, s1, s2, sEnd);
                        lastControl = s2;
                        current = sEnd;
                        break;
                    case 'Q':
                        XPoint q = Point(), qEnd = Point();
                        path.AddBezier(current, current + (q - current) * (2.0 / 3), qEnd + (q - qEnd) * (2.0 / 3), qEnd);
                        lastControl = q;
                        current = qEnd;
                        break;
                    case 'A':
                        var size = new XSize(Next(), Next());
                        double rotation = Next();
                        bool large = Next() != 0;
                        var sweep = Next() != 0 ? XSweepDirection.Clockwise : XSweepDirection.Counterclockwise;
                        var aEnd = Point();
                        path.AddArc(current, aEnd, size, rotation, large, sweep);
                        current = aEnd;
                        break;
                    case 'Z':
                        if (figureOpen)
                            path.CloseFigure();
                        figureOpen = false;
                        current = start;
                        break;
                    default:
                        throw new FormatException("Unknown path command '" + command + "'.");
                }
                if (char.ToUpperInvariant(command) == 'Z' && NumberNext())
                    command = 'L';
            }
            return path.Path;
        }

        public static void AddFigure(XGraphicsPath target, XElement figure, XMatrix matrix)
        {
            var path = new PointPath(target, matrix);
            XPoint current = Point((string)figure.Attribute("StartPoint"));
            path.StartFigure();
            foreach (XElement segment in figure.Elements())
            {
                switch (segment.Name.LocalName)
                {
                    case "PolyLineSegment":
                        foreach (var p in Points((string)segment.Attribute("Points")))
                        {
                            path.AddLine(current, p);
                            current = p;
                        }
                        break;
                    case "PolyBezierSegment":
                        var points = Points((string)segment.Attribute("Points"));
                        for (int i = 0; i + 2 < points.Count; i += 3)
                        {
                            path.AddBezier(current, points[i], points[i + 1], points[i + 2]);
                            current = points[i + 2];
                        }
                        break;
                    case "ArcSegment":
                        var end = Point((string)segment.Attribute("Point"));
                        var size = Points((string)segment.Attribute("Size"))[0];
                        path.AddArc(current, end, new XSize(size.X, size.Y), XpsConverter.Number(segment, "RotationAngle", 0),
                            (string)segment.Attribute("IsLargeArc") == "true",
                            (string)segment.Attribute("SweepDirection") == "Clockwise" ? XSweepDirection.Clockwise : XSweepDirection.Counterclockwise);
                        current = end;
                        break;
                }
            }
            if ((string)figure.Attribute("IsClosed") == "true")
                path.CloseFigure();
        }

        /// <summary>Adds segments to a path with their points transformed by a matrix.</summary>
        private class PointPath
        {
            public readonly XGraphicsPath Path;
            private readonly XMatrix _m;

            public PointPath(XGraphicsPath path, XMatrix matrix)
            {
                Path = path;
                _m = matrix;
            }

            public void StartFigure() => Path.StartFigure();
            public void CloseFigure() => Path.CloseFigure();
            public void AddLine(XPoint a, XPoint b) => Path.AddLine(_m.Transform(a), _m.Transform(b));
            public void AddBezier(XPoint a, XPoint b, XPoint c, XPoint d) => Path.AddBezier(_m.Transform(a), _m.Transform(b), _m.Transform(c), _m.Transform(d));

            public void AddArc(XPoint a, XPoint b, XSize size, double rotation, bool large, XSweepDirection sweep)
            {
                var scaled = new XSize(size.Width * Math.Sqrt(_m.M11 * _m.M11 + _m.M12 * _m.M12), size.Height * Math.Sqrt(_m.M21 * _m.M21 + _m.M22 * _m.M22));
                Path.AddArc(_m.Transform(a), _m.Transform(b), scaled, rotation, large, sweep);
            }
        }

        private static XPoint Point(string text)
        {
            double[] n = XpsConverter.Numbers(text);
            return new XPoint(n[0], n[1]);
        }

        private static List<XPoint> Points(string text)
        {
            double[] n = XpsConverter.Numbers(text);
            return Enumerable.Range(0, n.Length / 2).Select(i => new XPoint(n[2 * i], n[2 * i + 1])).ToList();
        }

        private static List<string> Tokenize(string data)
        {
            var tokens = new List<string>();
            int i = 0;
            while (i < data.Length)
            {
                char c = data[i];
                if (char.IsWhiteSpace(c) || c == ',')
                {
                    i++;
                }
                else if (char.IsLetter(c) && c != 'e' && c != 'E')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else
                {
                    int startAt = i++;
                    while (i < data.Length && (char.IsDigit(data[i]) || data[i] == '.' || data[i] == 'e' || data[i] == 'E'
                                               || ((data[i] == '-' || data[i] == '+') && (data[i - 1] == 'e' || data[i - 1] == 'E'))))
                        i++;
                    tokens.Add(data.Substring(startAt, i - startAt));
                }
            }
            return tokens;
        }
    }
}
