namespace BridaZa.Documents.Features.ListOfDocuments.Interfaces
{
    /// <summary>
    /// Data shown above a list of documents about whom the list is (a patient, a group, a team).
    /// </summary>
    public interface IListViewHeader
    {
    }
}
