/*
 * Each Exp member is its base season plus 2: AutumnExp is 2 and SpringExp is 3.
 */
namespace BridaZa.DataGov.KOGS
{
    public enum KOGSStudyType
    {
        Autumn=0,
        Spring=1,
        AutumnExp = 2,
        SpringExp = 3
    }
}
