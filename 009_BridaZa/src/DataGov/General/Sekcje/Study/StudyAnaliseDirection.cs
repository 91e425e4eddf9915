/*
 * Analysis direction; the lowercase none is zero and so the default.
 */
namespace BridaZa.DataGov.General.Sekcje.Study
{
    public enum StudyAnaliseDirection
    {
        none,
        up,
        down
    }
}
