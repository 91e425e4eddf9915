namespace BridaZa.Documents.General.Interface
{
    /// <summary>
    /// Data of a card kept beside its table rows (serialised into karta_extension), which tells
    /// whether it changed since it was last accepted.
    /// </summary>
    public interface IExtensionCardData
    {
        bool IsChanged { get; }
        void AcceptChanges();
    }
}
