/*
 * Declares a query returning ZK ids changed within a given number of days.
 */
using System.Collections.Generic;

namespace DalbeBex.Database.Insert.Gt
{
    public interface ISzpiegFacade
    {
        List<string> FindChangedZKsId(int days);
    }
}
