/*
 * Update step whose Execute method has an empty body.
 */
namespace BridaZa.Database.Update
{
    public class UpdateStep
    {
        public void Execute()
        {
        }
    }
}
