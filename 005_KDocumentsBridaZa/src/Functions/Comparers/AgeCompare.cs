/*
 * Orders Age objects by running AgeCodeCompare on their AgeCodeName, and a null Age counts as a
 * null code.
 */
using KDocuments.BridaZa.Schema.DocumentElements;
using System.Collections.Generic;

namespace KDocuments.BridaZa.Functions.Comparers
{
    public class AgeCompare : IComparer<Age>
    {
        public int Compare(Age x, Age y)
        {
            var stringCompare = new AgeCodeCompare();
            return stringCompare.Compare(x?.AgeCodeName, y?.AgeCodeName);
        }
    }
}
