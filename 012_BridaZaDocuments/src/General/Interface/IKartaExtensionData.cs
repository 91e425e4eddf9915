namespace BridaZa.Documents.General.Interface
{
    /// <summary>
    /// A card with extension data: the base card loads it from and saves it to the card's
    /// karta_extension row as text.
    /// </summary>
    public interface IKartaExtensionData
    {
        IExtensionCardData ExtensionCardData { get; }
        void CreateExtensionData();
        string GetExtensionData();
        void SetExtensionData(string data);
    }
}
