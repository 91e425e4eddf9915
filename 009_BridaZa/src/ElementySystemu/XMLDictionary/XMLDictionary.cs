namespace BridaZa.ElementySystemu.XMLDictionary
{
    /// <summary>
    /// Names of the card definition files that the program ships under Resources/DefinicjeKart.
    /// </summary>
    public class XMLDictionary
    {
        /// <summary>
        /// File of one KORP sphere (A to G) in DefinicjeSferKartKORP_ABC/. The cards of every
        /// version read the same definition.
        /// </summary>
        public string GetKorpXmlFilename(char sfera, int version)
        {
            return "Sfera_" + char.ToUpperInvariant(sfera) + ".xml";
        }

        /// <summary>
        /// File of the default therapy plan of a plan type and version, in PlanTerapii/.
        /// </summary>
        public string GetPlanTerapiiXmlFilename(BridaZa.Stuff.General.Documents.DocumentType typBadania, int version)
        {
            return "PlanTerapii/PlanTerapii_" + BridaZa.Stuff.General.Documents.DocumentType.GetCode(typBadania) + "_v" + version + ".xml";
        }

        /// <summary>
        /// The section of the interview card (KARTA-W); every card version shows the same one.
        /// </summary>
        internal DataGov.KORP.Ogolne.Interface.IKSekcja_Wywiad GetKorpW(int version)
        {
            return new DataGov.KORP.Sekcje.KSekcja_KORPW_V1();
        }
    }
}
