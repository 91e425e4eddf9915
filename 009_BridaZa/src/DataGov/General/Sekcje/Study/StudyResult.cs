/*
 * Study analysis outcomes as hexadecimal bit values; two members combine others.
 */
namespace BridaZa.DataGov.General.Sekcje.Study
{
    public enum StudyResult
    {
        None = 0x00000000,
        Finish = 0x00000001,
        /// <summary>
        /// 0x3 is Finish 0x1 plus OnlyNewCardC 0x2.
        /// </summary>
        CanCreateNewCardC = 0x00000003,
        OnlyNewCardC = 0x00000002,
        NeedUsePathPRE = 0x00000004,
        /// <summary>
        /// 0x6 is OnlyNewCardC 0x2 plus NeedUsePathPRE 0x4.
        /// </summary>
        NeedCanCardPRE = 0x00000006,
        NeedEndFillStudy = 0x00000008,
        NoFill = 0x00000010,
        NoCard = 0x00000020,
        FillPRE = 0x00000040,
        NeedFillRealm = 0x00000080
    }
}
