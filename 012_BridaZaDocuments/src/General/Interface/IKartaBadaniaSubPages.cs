/*
 * Contract for a page made of sub-pages: an observable list of sub-page elements, the one that is
 * current, and a factory for a progress section.
 */
using System.Collections.ObjectModel;
using DalbeBex.Content.Documents;
using BridaZa.Stuff.Helpers.Define;

namespace BridaZa.Documents.General.Interface
{
    public interface IKartaBadaniaSubPages
    {
        KSekcja CreateProgressKSekcja();
        ObservableCollection<IKartaBadaniaSubPageElement> SubPages { get; }
        IKartaBadaniaSubPageElement CurrentSubPage { get; set; }
    }
}
