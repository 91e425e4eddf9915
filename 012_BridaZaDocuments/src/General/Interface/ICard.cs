namespace BridaZa.Documents.General.Interface
{
    /// <summary>
    /// A card shown and printed with the common page header: its code, title, the header name and
    /// logo, and the full id of its document.
    /// </summary>
    public interface ICard
    {
        string Title { get; }
        string KartaCode { get; }
        string HeaderName { get; }
        string DocumentFullId { get; }
        string HeaderLogoResourceName { get; }
    }
}
