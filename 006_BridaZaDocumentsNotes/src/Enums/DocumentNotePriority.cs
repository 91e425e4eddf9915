namespace BridaZa.Documents.Notes.Enums
{
    /// <summary>
    /// Priorytet notatki
    /// </summary>
    internal enum DocumentNotePriority
    {
        /// <summary>
        /// Niski.
        /// </summary>
        Low = 0,
        /// <summary>
        /// Normalny.
        /// </summary>
        Normal = 4,
        /// <summary>
        /// Wysoki.
        /// </summary>
        Hight = 8,
        /// <summary>
        /// Krytyczy/nadrzędny.
        /// </summary>
        Critical = 12
    }
}
