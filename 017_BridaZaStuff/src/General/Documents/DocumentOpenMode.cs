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

        /// <summary>
        /// Opened for editing: its own bit, which the document factory tests with a bitmask (an opening
        /// for editing needs a stored document; one without it is a new document or a preview).
        /// </summary>
        Edit = 0x10,

        // Other names the callers use: opening for editing is Edit, preview is ReadOnly.
        EditMode = Edit,
        Editable = Edit,
        Editowany = Edit,
        Edition = Edit,
        Enabled = Edit,
        NotReadOnly = Edit,
        ReadWrite = Edit,
        Full = Edit,
        Default = Edit,
        Preview = ReadOnly,
        PreviewMode = ReadOnly,
        View = ReadOnly,
        Read = ReadOnly,
        CreateNew = New,
        Create = New,
    }
}
