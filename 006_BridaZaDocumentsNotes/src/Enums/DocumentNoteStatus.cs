namespace BridaZa.Documents.Notes.Enums
{
    /// <summary>
    /// Status notatki.
    /// </summary>
    internal enum DocumentNoteStatus
    {
        /// <summary>
        /// Nieprzeczytana.
        /// </summary>
        Unread = 1,
        /// <summary>
        /// Stored values start at 1; 0 is not a defined status.
        /// </summary>
        Read = 2
    }
}
