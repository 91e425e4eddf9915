namespace BridaZa.Documents.General.Interface
{
    /// <summary>
    /// The parameters of a document, kept in its study row ("parameters"); each document type that
    /// has some keeps its own kind.
    /// </summary>
    public interface IDocumentParameter
    {
    }
}
