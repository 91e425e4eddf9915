/*
 * Joins the general study view model contracts with what a KOGS study adds: running card analysis,
 * producing therapy program results, the document schema manager, separate KartaBadaniaKOGSPpart
 * objects for autumn and spring, and a lateralization name returned for a given name and integer
 * value.
 */
using DalbeBex.Content.DockWindows;
using BridaZa.DataGov.KOGS.Parts;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Stuff.Services.Documents;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;

namespace BridaZa.DataGov.KOGS.Interface
{
    interface IBadanieKOGS : IBadanieViewModel, IStudyViewModel
    {
        void AnalysisCards();
        TherapyCardsList GetResultsForTherapyProgram();
        
        KDocuments.BridaZa.Schema.DocumentElements.CollectionManager.DocumentSchemaManager DocumentSchemaManager { get; }
        KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartAutum { get; }
        KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartSpring { get; }
        string GetLateralizationName(string name, int value);
    }
    
}
