using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards.CardOW
{
    /// <summary>
    /// One sphere of the KOZE-OW analysis: its type and the level of the child's age.
    /// </summary>
    public class ResultAnalyseElement
    {
        public ResultAnalyseElement(string sphere, Level level)
        {
            Sphere = sphere;
            Level = level;
        }

        public string Sphere { get; }
        public Level Level { get; }
    }
}
