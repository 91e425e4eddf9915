using System.Collections.Generic;

namespace DalbeBex.Content.Documents.Section
{
    /// <summary>
    /// A view that hands its document sections out itself, e.g. with divisible parts.
    /// </summary>
    public interface IKSekcjaGetter
    {
        IEnumerable<KSekcja> GetSections();
    }
}
