/*
 * Holds analysis outcomes as bit values, some of them combinations of others: CanCreateKorpC is 3
 * (Finish | OnlyKorpC) and KorpCandKorpPRE is 6 (OnlyKorpC | OnlyKorpPRE).
 */
namespace BridaZa.DataGov.KORP.Elementy.Constans
{
    public enum KORP_AnalysisResult 
    {
        None = 0,

        Finish = 1,

        CanCreateKorpC = 3,
        OnlyKorpC = 2, 

        OnlyKorpPRE = 4,
        KorpCandKorpPRE = 6,

        NeedEndFillStudy = 8,
        NoFill = 16,

        NoCard = 32,

        FillPRE = 64,
        NeedFillRealm = 128
    }
}
