namespace BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW
{
    /// <summary>
    /// The marks of one sphere's attempts on the KOZE-OW card: how many "+" and how many "-"/"D",
    /// whether one is missing, and whether the additional attempt was "+".
    /// </summary>
    public class DataRowACAnalyse
    {
        public int Positive { get; set; }
        public int Negative { get; set; }
        public bool NoComplete { get; set; }
        public bool HasExtensionPositive { get; set; }
        public bool HasAnyResult => Positive + Negative > 0;
    }
}
