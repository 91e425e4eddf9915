using BridaZa.Documents.Views.Cards.Elements;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template
{
    /// <summary>
    /// The box for other irregularities seen during a KOZE-OS assessment: the comments box of the
    /// cards under its own title.
    /// </summary>
    public class KSekcja_KOZEOS_other : CardComments
    {
    }
}
