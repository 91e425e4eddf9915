using System.Collections.Generic;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW
{
    /// <summary>
    /// What the KOZE-OW results give, sphere by sphere: empty, not complete, needing the detailed
    /// assessment (KOZE-OS; some of them with a positive answer too) or finished; and from that the
    /// state of the study.
    /// </summary>
    public class ResultAnalyse
    {
        public List<ResultAnalyseElement> SphereEmpty { get; } = new List<ResultAnalyseElement>();
        public List<ResultAnalyseElement> SphereNotComplete { get; } = new List<ResultAnalyseElement>();
        public List<ResultAnalyseElement> SphereNextStep { get; } = new List<ResultAnalyseElement>();
        public List<ResultAnalyseElement> SphereNegativeWithAnyPositiveResult { get; } = new List<ResultAnalyseElement>();
        public List<ResultAnalyseElement> SphereEndStudy { get; } = new List<ResultAnalyseElement>();

        /// <summary>
        /// No sphere analysed: the KOZE-OW card is not made yet. Only empty spheres: the card is
        /// empty. A sphere not complete comes first, then the spheres that need KOZE-OS; else done.
        /// </summary>
        public ResultStatusEnum Status
        {
            get
            {
                if (SphereEmpty.Count + SphereNotComplete.Count + SphereNextStep.Count + SphereEndStudy.Count == 0)
                    return ResultStatusEnum.NeedCreatePrimaryCard;
                if (SphereNotComplete.Count + SphereNextStep.Count + SphereEndStudy.Count == 0)
                    return ResultStatusEnum.EmptyCard;
                if (SphereNotComplete.Count > 0)
                    return ResultStatusEnum.NeedCompleteSphere;
                if (SphereNextStep.Count > 0)
                    return ResultStatusEnum.NeedExtendedCard;
                return ResultStatusEnum.Done;
            }
        }
    }
}
