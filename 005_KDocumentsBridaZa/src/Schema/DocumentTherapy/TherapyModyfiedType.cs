/*
 * Four kinds of therapy modification, the first of which is None.
 */
namespace KDocuments.BridaZa.Schema.DocumentTherapy
{
    public enum TherapyModyfiedType
    {
        None,
        System,
        User,
        Document
    }
}
