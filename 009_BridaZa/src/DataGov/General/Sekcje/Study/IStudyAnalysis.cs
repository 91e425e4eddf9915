/*
 * Extends IStudy with what a study's card analysis exposes: running AnalysisCards, creating a card
 * for a StudyCardTypes value, the schema manager and karta_ac data table it works with, and the
 * outcome as a StudyResult plus text summaries. Dictionaries and a list name the spheres for a new
 * C card, an extended D card or a generated PRE card. Results and StudyCards are observable
 * collections, so views bound to them follow added and removed items.
 */
using BridaZa.DataGov.General.Study.Cards;
using System.Collections.Generic;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using System.Collections.ObjectModel;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents;

namespace BridaZa.DataGov.General.Sekcje.Study
{
    public interface IStudyAnalysis : IStudy
    {
        void AnalysisCards();
        KartaBadania CreateNewCard(StudyCardTypes type);
        int LastNumberCardC { get; }
        DocumentSchemaManager DocumentSchemaManager { get; }
        void SetReadOnlyResultForAnalysisCards();
        badanieDataSet.karta_acDataTable DataTableForKartAC { get; }
        void PrepareResultsToShow(Dictionary<string, string> dictionary);
        ICardAnalysis LastAnalysisCard { get; }
        string AnalysisCardNamesStr { get; }
        Dictionary<string, Age> SphereForNewCardC { get; }
        Dictionary<string, Level> SphereForExtendCardD { get; }
        string DescriptionStudyForCardPD { get; }
        StudyResult AnalysisCardResult { get; }
        List<string> SphereForGenerateCardPRE { get; }
        string LastAnalysisCardResultInfo { get; }
        
        List<ICardAnalysis> PrepareCardsListForAnalysis();
        ObservableCollection<KartaP_ResultAge> Results { get; }
        ObservableCollection<ICardRemove> StudyCards {get;}
    }
}
