/*
 * Holds a public, mutable list of UpdateStep objects, initially empty.
 */
using System.Collections.Generic;

namespace BridaZa.Database.Update
{
    public class UpdateStepsCollection
    {
        public List<UpdateStep> Steps = new List<UpdateStep>();
    }
}
