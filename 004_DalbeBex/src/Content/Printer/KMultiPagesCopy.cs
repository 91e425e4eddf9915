using System.Collections.Generic;
using DalbeBex.Content.Documents.KDocumentMan;

namespace DalbeBex.Content.Printer
{
    /// <summary>
    /// The print copies of one or more documents, printed one after another.
    /// </summary>
    public class KMultiPagesCopy : List<KPagesCopyForPrint>
    {
    }
}
