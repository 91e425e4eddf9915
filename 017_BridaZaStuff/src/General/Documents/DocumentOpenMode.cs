using System;

namespace BridaZa.Stuff.General.Documents
{
    /// <summary>
    /// Flags enum: Normal is zero, so test members with HasFlag or a bitmask, not equality.
    /// </summary>
    [Flags]
    public enum DocumentOpenMode
    {
        ReadOnly = 0x1,
        PatientDeleted = 0x2,
        Normal = 0x0,

        /// <summary>
        /// Combined value 0x3; it has both the ReadOnly and the PatientDeleted bits set.
        /// </summary>
        ReadOnlyPatientDeleted = DocumentOpenMode.ReadOnly | DocumentOpenMode.PatientDeleted
    }
}
