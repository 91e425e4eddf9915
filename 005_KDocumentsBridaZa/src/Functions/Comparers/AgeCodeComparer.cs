/*
 * Orders underscore-separated codes by comparing the first segment ordinally and then the
 * following segments as integers, so "A_2" sorts before "A_10".
 */
using System;
using System.Collections.Generic;

namespace KDocuments.BridaZa.Functions.Comparers
{
    public class AgeCodeComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            string[] in_Split = x.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            string[] out_Split = y.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

            // A string made only of underscores, or empty, splits to nothing, so the whole strings
            // are compared ordinally.
            if (in_Split.Length < 1 || out_Split.Length < 1) return string.CompareOrdinal(x, y);

            int fisrtPartOfCompare = string.CompareOrdinal(in_Split[0], out_Split[0]);

            if (fisrtPartOfCompare != 0 || (in_Split.Length < 2 && out_Split.Length < 2)) return fisrtPartOfCompare;

            for (int i = 1; i < Math.Min(in_Split.Length, out_Split.Length); i++)
            {
                bool in_Success = int.TryParse(in_Split[i], out int in_Value);
                bool out_Success = int.TryParse(out_Split[i], out int out_Value);

                // Reaching here means the first segments matched, so a non-numeric segment makes
                // the pair compare equal.
                if (!in_Success || !out_Success) return fisrtPartOfCompare;

                if (in_Value < out_Value) return -1;
                else if (in_Value > out_Value) return 1;
            }

            // Extra segments on the longer code are ignored, so "A_1" and "A_1_5" compare equal.
            return 0;
        }
    }
}
