using DalbeBex;
using DalbeBex.Content.Documents;
using DalbeBex.Diagnostic;
using DalbeBex.Resource;
using KComServices.Helpers;
using KComServices.Supporters;
using KDocuments;
using KDocuments.BridaZa.Schema;
using KathamaService;
using Solveno.HumanResource;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Beneficiary;
using BridaZa.DataGov.General.Configuration;
using BridaZa.DataGov.General.Repair;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.General.Therapist;
using BridaZa.DataGov.TherapyProgram;
using BridaZa.DataGov.TherapyProgram.Sekcje;
using BridaZa.DataGov.TherapyProgram.Sekcje.Default;
using BridaZa.DataGov.TherapyProgram.Sekcje.OldTherapy;
using BridaZa.DataGov.TherapyProgram.Sekcje.Study;
using BridaZa.Documents.General.Configuration.CustomConfig;

namespace BridaZa.DataGov.KORP
{
    /// <summary>
    /// Therapy card for this program, fixed to the card code "KORP-PT".
    /// </summary>
    public class KartaTerapiiKORPPTX : TherapyCardBase
    {
        public KartaTerapiiKORPPTX(TherapyProgramAC.TherapyProgramForAC badanie, int? ordinalNumber = null)
            : base(badanie, "KORP-PT", ordinalNumber)
        {
        }
    }
}
