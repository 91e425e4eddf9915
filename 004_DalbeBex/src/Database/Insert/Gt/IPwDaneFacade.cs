/*
 * Declares one query returning strings, named for ZK records whose VmStatus changed.
 */
using System.Collections.Generic;

namespace DalbeBex.Database.Insert.Gt
{
    public interface IPwDaneFacade
    {
        List<string> FindZKWithChangedVmStatus();
    }
}
