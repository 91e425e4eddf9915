/*
 * An analysis card that also exposes its list of document schema Level entries.
 */
using BridaZa.DataGov.General.Study.Cards;
using System.Collections.Generic;

namespace BridaZa.DataGov.General.Sekcje.Study
{
    public interface ICardAnalysisTypeAC: ICardAnalysis
    {
        List<KDocuments.BridaZa.Schema.DocumentElements.Level> Levels { get; }
    }
}
