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
        PreviewOrNotWToku = DocumentOpenStatus.Preview | DocumentOpenStatus.IsNotWToku
    }
}
