/*
 * KORP analysis outcomes as hexadecimal bit values, with the same numbers as StudyResult member
 * for member.
 */
using System;

namespace BridaZa.DataGov.KORP.Version.Elementy.Constans
{
    public enum KORP_AnalysisResult
    {
        None = 0x00000000,
        Finish = 0x00000001,
        /// <summary>
        /// 0x3 is Finish 0x1 plus OnlyKorpC 0x2.
        /// </summary>
        CanCreateKorpC = 0x00000003,
        OnlyKorpC = 0x00000002,
        OnlyKorpPRE = 0x00000004,
        /// <summary>
        /// 0x6 is OnlyKorpC 0x2 plus OnlyKorpPRE 0x4.
        /// </summary>
        KorpCandKorpPRE = 0x00000006,
        NeedEndFillStudy = 0x00000008,
        NoFill = 0x00000010,
        NoCard = 0x00000020,
        FillPRE = 0x00000040,
        NeedFillRealm = 0x00000080
    }
}
