/*
 * A therapy card for the KORP-PT program that only passes that fixed card code and the optional
 * ordinal number to TherapyCardBase and adds no behavior of its own.
 */
using DalbeBex;
using DalbeBex.Content.Documents;
using DalbeBex.Diagnostic;
using KDocuments;
using KDocuments.BridaZa.Schema;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Study;
using TherapyProgramAC = BridaZa.DataGov.General.Study.TherapyProgramAC;
using BridaZa.DataGov.TherapyProgram;

namespace BridaZa.DataGov.KORP
{
    public class KartaTerapiiKORPPTX : TherapyCardBase
    {
        public KartaTerapiiKORPPTX(TherapyProgramAC.TherapyProgramForAC badanie, int? ordinalNumber = null)
            : base(badanie, "KORP-PT", ordinalNumber)
        {
        }
    }
}
