/*
 * Three-way result of comparing ages: bigger, equal or smaller.
 */
namespace KDocuments.BridaZa.Schema.DocumentConverter
{
    public enum AgeComparisionEnum
    {
        Bigger,
        Equal,
        Smaller
    }
}
