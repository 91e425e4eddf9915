/*
 * Returns a list of state strings for a given KartaElementPomocyTyp value.
 */
using BridaZa.Documents.Helpers;
using System.Collections.Generic;

namespace BridaZa.DataGov.General.Sekcje.Study
{
    public interface IStudyStepState
    {
        List<string> GetStates(KartaElementPomocyTyp type);
    }
}
