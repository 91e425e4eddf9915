/*
 * Declares a lookup returning all entries of one dictionary, chosen by id, keyed by integer.
 */
using System.Collections.Generic;

namespace DalbeBex.Database.Insert.Gt
{
    public interface ISlownikWlasnyFacade
    {
        Dictionary<int, string> FindAllValuesFromSlownik(int slownikId);
    }
}
