using System;
using System.Collections.Generic;

namespace BridaZa.Documents.ViewModels.ListOfDocuments
{
    /// <summary>
    /// Sorts document numbers such as "12/2023" or "7": by the numbers they hold, from the
    /// right (year first), then as text.
    /// </summary>
    public class DocumentIdComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var px = (x ?? string.Empty).Split('/');
            var py = (y ?? string.Empty).Split('/');
            for (int i = 1; i <= Math.Min(px.Length, py.Length); i++)
            {
                string a = px[px.Length - i], b = py[py.Length - i];
                int c = long.TryParse(a, out var na) && long.TryParse(b, out var nb) ? na.CompareTo(nb) : string.CompareOrdinal(a, b);
                if (c != 0)
                    return c;
            }
            return px.Length.CompareTo(py.Length);
        }
    }
}
