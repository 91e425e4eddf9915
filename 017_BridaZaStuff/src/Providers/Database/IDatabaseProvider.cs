/*
 * Gives access to the database-use factory, the complex database functions, the web service and
 * the current UTC time.
 */
using BridaZa.Stuff.Database;
using System;

namespace BridaZa.Stuff.Providers.Database
{
    public interface IDatabaseProvider
    {
        IDatabaseUseFactory DatabaseUseFactory { get; }
        IDatabaseFunctions ComplexFunctions { get; }
        IBridaZaWebService BridaZaWebService { get; }
        DateTime GetUTCDateTime();
    }
}
