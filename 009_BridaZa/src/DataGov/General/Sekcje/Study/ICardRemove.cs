namespace BridaZa.DataGov.General.Sekcje.Study
{
    /// <summary>
    /// A card of a study's path that can be taken out again (the last one made first).
    /// </summary>
    public interface ICardRemove
    {
        /// <summary>
        /// The card may be removed now.
        /// </summary>
        bool CanRemove();
        /// <summary>
        /// Deletes the card's rows.
        /// </summary>
        void Remove();
    }
}
