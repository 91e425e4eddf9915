namespace BridaZa.DataGov.KORP
{
    /// <summary>
    /// A card that can save itself to the database.
    /// </summary>
    interface IKartaGeneral
    {
        void SaveCardToBase();
    }
}
