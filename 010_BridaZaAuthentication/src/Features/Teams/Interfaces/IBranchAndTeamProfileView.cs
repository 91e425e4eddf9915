/*
 * Contract for a profile view that returns its KSekcja sections.
 */
using System.Collections.Generic;
using DalbeBex.Content.Documents;

namespace BridaZa.Authentication.Features.Teams.Interfaces
{
    public interface IBranchAndTeamProfileView
    {
        IEnumerable<KSekcja> GetKSekcje();
    }
}
