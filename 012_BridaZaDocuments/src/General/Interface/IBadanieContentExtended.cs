using System.Collections.Generic;
using System.ComponentModel;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Documents.General.Interface
{
    /// <summary>
    /// Content of a card that adds hints of its own to the card's and tells when what it shows
    /// changed (e.g. the approval card entering approval mode).
    /// </summary>
    public interface IBadanieContentExtended : IBadanieContent
    {
        List<KartaElementPomocy> AdditionalCardHelp();
        event PropertyChangedEventHandler BadanieContentChanged;
    }
}
