/*
 * KORP sphere states in the same names and order as SphereState; Fill is zero.
 */
using System;

namespace BridaZa.DataGov.KORP.Version.Elementy.Constans
{
    public enum KORP_SphereState
    {
        Fill,
        Empty,
        NoComplete,
        NeedFill
    }
}
