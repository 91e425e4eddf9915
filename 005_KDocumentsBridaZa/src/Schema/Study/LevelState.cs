/*
 * Names three level states; no behaviour is attached to them here.
 */
namespace KDocuments.BridaZa.Schema.Study
{
    public enum LevelState
    {
        Fill,
        Empty,
        NoComplete,
    }
}
