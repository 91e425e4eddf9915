/*
 * Kinds of card field: headers at three levels, tests and group attention entries.
 */
namespace BridaZa.DataGov.General.Sekcje.Study.KartaD
{
    public enum CardFieldType
    {
        HeaderForSphere,
        HeaderForGroup,
        HeaderForCategory,
        Test,
        AttentionForGroup
    }
}
