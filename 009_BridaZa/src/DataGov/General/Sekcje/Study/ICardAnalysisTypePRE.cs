/*
 * An analysis card variant that also lists its KartaBadaniaPreSphere items, one list per card.
 */
using BridaZa.DataGov.General.Primitive;
using BridaZa.DataGov.General.Study.Cards;
using System.Collections.Generic;

namespace BridaZa.DataGov.General.Sekcje.Study
{
    public interface ICardAnalysisTypePRE: ICardAnalysis
    {
        List<KartaBadaniaPreSphere> KartaBadaniaPreSpheres { get; }
    }
}
