/*
 * Three possible results of comparing therapies, as named below.
 */
namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    public enum TherapyCompareResult
    {
        IsSame,
        IsDifferent,
        HasModyfy
    }
}
