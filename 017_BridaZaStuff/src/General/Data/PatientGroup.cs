/*
 * Class with no members beyond an empty parameterless constructor.
 */
namespace BridaZa.Stuff.General.Data
{
    public class PatientGroup
    {
        public PatientGroup()
        {
        }
    }
}
