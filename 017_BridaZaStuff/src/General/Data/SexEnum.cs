/*
 * Byte-backed sex values whose ids 1 and 2 match those SexNameConverter translates.
 */
using System.ComponentModel;
using BridaZa.Stuff.Converters;

namespace BridaZa.Stuff.General.Data
{
    [TypeConverter(typeof(SexNameConverter))]
    public enum SexEnum : byte
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
