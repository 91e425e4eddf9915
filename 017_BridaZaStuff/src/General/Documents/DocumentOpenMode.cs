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
        ReadOnlyPatientDeleted = DocumentOpenMode.ReadOnly | DocumentOpenMode.PatientDeleted,

        /// <summary>A new document is being created.</summary>
        New = 0x4,
        /// <summary>Edit a document of a patient who is no longer active.</summary>
        ForceEditOnInactivePatient = 0x8,

        // Other names the callers use: opening for editing is Normal, preview is ReadOnly.
        Edit = Normal,
        EditMode = Normal,
        Editable = Normal,
        Editowany = Normal,
        Edition = Normal,
        Enabled = Normal,
        NotReadOnly = Normal,
        ReadWrite = Normal,
        Full = Normal,
        Default = Normal,
        Preview = ReadOnly,
        PreviewMode = ReadOnly,
        View = ReadOnly,
        Read = ReadOnly,
        CreateNew = New,
        Create = New,
    }
}
