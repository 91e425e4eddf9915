/*
 * Flags, so values combine: IsWorking plus NeedsAttention is 3, and NotInitialized, 0, means
 * neither.
 */
using System;

namespace BridaZa.ElementySystemu.Authorization
{
    [Flags]
    public enum State
    {
        NotInitialized = 0,
        IsWorking = 1,
        NeedsAttention = 2
    }
}
