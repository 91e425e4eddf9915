/*
 * Orders age codes split on underscores, comparing the first segment as ordinal text and the later
 * segments pairwise as integers.
 */
using KDocuments.BridaZa.Schema.DocumentElements;
using System;
using System.Collections.Generic;
using System.Linq;

namespace KDocuments.BridaZa.Functions.Comparers
{
    public class AgeCodeCompare : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // If either input is null or has no segments, the whole strings are compared
            // ordinally, and null sorts first.
            if (x == null || y == null) { return string.CompareOrdinal(x, y); }
            string[] xSplit = x.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            string[] ySplit = y.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (xSplit.Length < 1 || ySplit.Length < 1) { return string.CompareOrdinal(x, y); }

            int result = string.CompareOrdinal(xSplit[0], ySplit[0]);
            if (result != 0 || (xSplit.Length < 2 && ySplit.Length < 2)) { return result; }

            // Example: "A_2_10" against "A_2_9" gives 1 because 10 > 9. "A" against "A_1" runs no
            // pass here and gives 0.
            for (int i = 1; i < Math.Min(xSplit.Length, ySplit.Length); i++)
            {
                if (!int.TryParse(xSplit[i], out int xValue)
                        || !int.TryParse(ySplit[i], out int yValue))
                {
                    // result is always 0 here, so a segment that is not a number makes the two
                    // codes compare equal.
                    return result;
                }

                if (xValue < yValue) { return -1; }
                if (xValue > yValue) { return 1; }
            }
            return 0;
        }
    }
}
