/*
 * A disposable database session giving query functions and lower-level connection control.
 */
using BridaZa.Stuff.Providers.Database;
using System;

namespace BridaZa.Stuff.Database
{
    public interface IDatabaseUse : IConnectionParameters, IDisposable
    {
        IDatabaseFunctions Functions { get; }
        ILazyConnection Advanced { get; }
    }
}
