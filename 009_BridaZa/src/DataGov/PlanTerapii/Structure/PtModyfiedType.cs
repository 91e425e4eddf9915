/*
 * Lists four values, from None at 0 through System and User to Study at 3.
 */
namespace BridaZa.DataGov.PlanTerapii.Structure
{
    public enum PtModyfiedType
    {
        None = 0,

        System = 1, 
        User = 2,
        Study = 3 

        
    }
}
