using System;

namespace BridaZa.Stuff.General.Documents
{
    /// <summary>
    /// Flags enum: None is zero, and a status may carry several bits at once.
    /// </summary>
    [Flags]
    public enum DocumentOpenStatus
    {
        Preview = 0x1,
        IsNotCanEdit = 0x2,
        IsNotWToku = 0x4,
        None = 0x0,

        /// <summary>
        /// Combined value 0x5, Preview together with IsNotWToku; checking for either bit needs a
        /// bitwise AND.
        /// </summary>
        PreviewOrNotWToku = DocumentOpenStatus.Preview | DocumentOpenStatus.IsNotWToku,

        /// <summary>The card has changed since it was generated and may be updated.</summary>
        Update = 0x8,
        /// <summary>The card does not concern this study.</summary>
        StudyIrrelevant = 0x10,

        // Other names the callers use: open for editing is None, read only is IsNotCanEdit, a
        // closed card is one no longer in progress.
        Enabled = None,
        Editable = None,
        ReadWrite = None,
        ReadOnly = IsNotCanEdit,
        Closed = IsNotWToku,
        Close = IsNotWToku,
    }
}
