/*
 * Lists three comparison outcomes; IsSame is 0 and is therefore the default value.
 */
namespace BridaZa.DataGov.PlanTerapii.Structure
{
    public enum ComapreResult
    {
        IsSame = 0,
        IsDifferent,
        HasModyfy
    }
}
