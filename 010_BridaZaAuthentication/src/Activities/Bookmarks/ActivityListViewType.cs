namespace BridaZa.Authentication.Activities.Bookmarks
{
    /// <summary>
    /// Selects which activity query the list uses; Employee and Document have one.
    /// </summary>
    public enum ActivityListViewType
    {
        Employee,
        Patient,
        Document
    }
}
