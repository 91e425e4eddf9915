/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace BridaZa.DataGov.General.Interface
{
    public class IStudyAC
    {
        public IStudyAC()
        {
        }
    }
}
